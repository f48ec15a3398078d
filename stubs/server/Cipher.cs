// Part of the stand-in for the game's server: the glue to the client's own cipher (QUASAREN_DES_CIPHER, compiled in
// from src/). Requests come with TDATA encrypted by the session key (after login) or the server key; replies go out
// as "cipher,checksum" under the server key, which the client checks with IsCheckSum and opens with DecryptString.
using System;
using QUASAREN_DES_CIPHER;

namespace GameServer
{
    public static class Cipher
    {
        /// <summary>The JSON inside TDATA, or null when no key opens it; sealedRequest tells whether it was encrypted.</summary>
        public static string Open(string tdata, Account session, out bool sealedRequest)
        {
            sealedRequest = !tdata.TrimStart().StartsWith("{");
            if (!sealedRequest) return tdata;
            foreach (string key in new[] { session == null ? null : session.EncKey, DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY })
            {
                if (key == null) continue;
                try
                {
                    string json = DES_DECRYPT.DecryptString(tdata, key);
                    if (json.TrimStart().StartsWith("{")) return json;
                }
                catch (Exception) { }
            }
            return null;
        }

        public static string Seal(string json)
        {
            string cipher = DES_ENCRYPT.EncryptString(json, DES_ENCRYPT.CIPHER_ENCRYPT_SERVER_KEY);
            // The checksum rule is the cipher's own, so it is called rather than written again here.
            return cipher + "," + DES_ENCRYPT.CheckSum(cipher);
        }
    }
}

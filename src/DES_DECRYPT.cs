/*
 * Decodes the Base64 text after DES_ENCRYPT.Normalize, decrypts it with a DES object built from
 * the key by DES_ENCRYPT.CreateDES, and returns the bytes read as UTF-8; both objects are disposed
 * on exit.
 */
using System;
using System.Text;

namespace QUASAREN_DES_CIPHER
{
    /// <summary>
    /// Reverses DES_ENCRYPT.EncryptString; a wrong key or damaged text throws.
    /// </summary>
    public static class DES_DECRYPT
    {
        public static string DecryptString(string text, string key)
        {
            using (var des = DES_ENCRYPT.CreateDES(key))
            using (var decryptor = des.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(DES_ENCRYPT.Normalize(text));
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace QUASAREN_DES_CIPHER
{
    /// <summary>
    /// The request and reply cipher: DES in CBC mode with PKCS7 padding over the UTF-8 text, Base64 out; key and IV
    /// are the first 8 bytes of the key string. A reply is "cipher,checksum", the checksum being the MD5 of the
    /// Base64 cipher text in lower-case hex.
    /// </summary>
    public static class DES_ENCRYPT
    {
        // Set to the session key after login; empty before, so the first requests use the server key.
        public static string CIPHER_ENCRYPT_CLIENT_KEY = string.Empty;
        public static string CIPHER_ENCRYPT_SERVER_KEY = "QsrnGame";

        public static string EncryptString(string text, string key)
        {
            using (DES des = CreateDES(key))
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        /// <summary>
        /// True when parts holds the cipher text and, after it, the checksum of that text.
        /// </summary>
        public static bool IsCheckSum(string[] parts)
        {
            if (parts == null || parts.Length < 2)
                return false;

            return string.Equals(CheckSum(parts[0]), parts[1].Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public static string CheckSum(string cipherText)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Normalize(cipherText)));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        // A form decoder may have turned the Base64 '+' into a space.
        internal static string Normalize(string cipherText)
        {
            return cipherText.Trim().Replace(' ', '+');
        }

        internal static DES CreateDES(string key)
        {
            byte[] bytes = new byte[8];
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Array.Copy(keyBytes, bytes, Math.Min(8, keyBytes.Length));

            DES des = DES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            des.Key = bytes;
            des.IV = bytes;
            return des;
        }
    }
}

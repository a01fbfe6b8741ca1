using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CYDARA
{
    /// <summary>
    /// Symmetric encryption of the stored password (AES, key derived from the given key string,
    /// random IV in front of the cipher text, Base64).
    /// </summary>
    public static class Crypto
    {
        public static string Encrypt(string plain, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] data = Encoding.UTF8.GetBytes(plain ?? "");
                byte[] cipher = aes.EncryptCbc(data, aes.IV);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string cipher, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] data = Convert.FromBase64String(cipher);
                byte[] iv = data.AsSpan(0, 16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), iv));
            }
        }
    }
}

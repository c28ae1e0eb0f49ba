using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Decrypts what the desktop clients send over local IPC: Base64 of a 16-byte IV followed by
    /// AES-256-CBC ciphertext, keyed with the SHA-256 of the shared key text.
    /// </summary>
    public static class StringCipherShared
    {
        /// <summary>
        /// Returns "" when the text can't be decrypted with the key.
        /// </summary>
        public static string DecryptStringInterOp(string cipherText, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(cipherText);
                using (SHA256 sha = SHA256.Create())
                using (Aes aes = Aes.Create())
                {
                    aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                    byte[] iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    aes.IV = iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    {
                        byte[] plain = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
                        return Encoding.UTF8.GetString(plain);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("DecryptStringInterOp Failed " + ex.Message);
                return "";
            }
        }
    }
}

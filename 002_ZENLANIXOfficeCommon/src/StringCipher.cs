/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, producing and accepting Base64 text.
 * The 32-byte key comes from PasswordDeriveBytes over a constant passphrase with no salt, and the
 * IV from a constant string. Every call therefore derives the same key and IV, which is what lets
 * Decrypt reverse Encrypt's output. On any exception, either method logs the error, calls
 * Utility.DeleteSettings and returns "", so a failure also wipes the stored settings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENLANIX.Office.Common
{
    public static class StringCipher
    {
        private const string initVector = "YOUR_16_BYTE_IV!";
        private const string passPhrase = "YOUR_PASSPHRASE";
        // This constant is used to determine the keysize of the encryption algorithm in bits.
        // We divide this by 8 within the code below to get the equivalent number of bytes.
        private const int keysize = 256;

        /// <summary>
        /// Plaintext is read as UTF-8 and padded by the cipher's default padding, so the Base64
        /// output always encodes a multiple of 16 bytes. FlushFinalBlock writes that last padded
        /// block before the buffer is read.
        /// </summary>
        public static string Encrypt(string plainText)
        {
            try
            {
                // The IV string must encode to 16 bytes, the default Rijndael block size;
                // otherwise CreateEncryptor throws and the catch path runs.
                byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
                // keysize / 8 gives 32 bytes, which selects a 256-bit key.
                byte[] passwordBytes = password.GetBytes(keysize / 8);

                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                ICryptoTransform encryptor = symmetricKey.CreateEncryptor(passwordBytes, initVectorBytes);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        byte[] cipherTextBytes = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Convert.ToBase64String(cipherTextBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Encryption Failed. Settings Deleted " + ex.Message);
                Utility.DeleteSettings();
                return "";
            }
        }

        /// <summary>
        /// An empty input returns "" at once, without touching the cipher or the settings. Any
        /// other input must be valid Base64 of Encrypt's output, because a format or padding error
        /// lands in the catch and deletes the settings.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            if (cipherText == "")
                return "";
            try
            {
                // The IV is read as ASCII here and as UTF-8 in Encrypt; the two give the same
                // bytes only while the constant stays plain ASCII.
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);
                byte[] passwordBytes = password.GetBytes(keysize / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();

                symmetricKey.Mode = CipherMode.CBC;

                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(passwordBytes, initVectorBytes);

                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // The buffer is sized to the ciphertext length, which is never smaller
                        // than the unpadded plaintext. Only the decryptedByteCount bytes that the
                        // read returns are decoded as UTF-8.
                        byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                        int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Encryption Failed. Settings Deleted " + ex.Message);
                Utility.DeleteSettings();
                return "";
            }
        }
    }
}

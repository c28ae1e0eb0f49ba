/*
 * Turns text into Base64 of AES-CBC ciphertext and back. The key is derived from the fixed pass
 * phrase and the IV is fixed. Each call builds its own key and cipher objects, so no state is
 * shared between calls. Any exception is logged and turned into "", so callers cannot tell a
 * failure from empty plain text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZENLANIX.Common.Business
{
    /// <summary>
    /// Encrypts the stored proxy values; text that fails to decrypt gives "".
    /// </summary>
    public static class StringCipher
    {
        private const string initVector = "YOUR_16_BYTE_IV!";
        private const string passPhrase = "YOUR_PASSPHRASE";
        // Key size of the encryption algorithm in bits; divided by 8 below for bytes.
        private const int keysize = 256;

        public static string Encrypt(string plainText)
        {
            try
            {
                byte[] initVectorBytes = Encoding.UTF8.GetBytes(initVector);
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                // PasswordDeriveBytes stretches the pass phrase to keysize / 8 = 32 bytes, which
                // selects AES-256; Decrypt repeats the same derivation, so both methods get the
                // same key.
                byte[] passwordBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(keysize / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;
                // The IV must be 16 bytes, the 128-bit block size RijndaelManaged uses by default,
                // or this call throws and the method returns "".
                ICryptoTransform encryptor = symmetricKey.CreateEncryptor(passwordBytes, initVectorBytes);
                using (MemoryStream memoryStream = new MemoryStream())
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // FlushFinalBlock pads and writes the last block, and without it the end of
                    // the text would be missing from the stream. For example, 5 bytes of text pad
                    // to one 16-byte block, which Base64 writes as 24 characters.
                    cryptoStream.FlushFinalBlock();
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Encryption Failed " + ex.Message);
                return "";
            }
        }

        public static string Decrypt(string cipherText)
        {
            // Null or empty input returns "" at once, without logging an error.
            if (Utility.IsEmpty(cipherText))
                return "";
            try
            {
                byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
                // Text that is not valid Base64 throws FormatException here; it is caught below,
                // logged, and gives "".
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                byte[] passwordBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(keysize / 8);
                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(passwordBytes, initVectorBytes);
                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    // The plain text, with its padding removed, is never longer than the
                    // ciphertext, so a buffer of the ciphertext's length is enough.
                    byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                    int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                    return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Decryption Failed " + ex.Message);
                return "";
            }
        }
    }
}

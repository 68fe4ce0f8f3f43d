using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RENDANOR.Common
{
    /// <summary>
    /// AES encryption of settings that must not be stored readable, such as the FTP password in
    /// the main configuration. The AES key is the SHA-256 hash of the key text; each result is
    /// Base64 of a fresh random IV followed by the cipher text.
    /// </summary>
    public class CryptoHelper
    {
        private readonly byte[] key;

        public CryptoHelper(string key)
        {
            using (var sha = SHA256.Create())
            {
                this.key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        public string EncryptAes(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        /// <summary>
        /// Reverses EncryptAes. Nothing stored (null or empty) gives an empty text; a text not
        /// made with this key throws CryptographicException or FormatException.
        /// </summary>
        public string DecryptAes(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return string.Empty;

            byte[] data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                if (data.Length < iv.Length) throw new CryptographicException("The encrypted text is too short.");
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}

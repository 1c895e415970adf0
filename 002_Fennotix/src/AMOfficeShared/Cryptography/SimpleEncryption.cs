using System.Security.Cryptography;
using System.Text;

namespace AMOfficeShared.Cryptography
{
    /// <summary>
    /// Encrypts short values of a table row with a key taken from the same row (an aircraft's
    /// limited-edition flag is stored keyed on its registration): AES-CBC with a key derived from
    /// the key text, the random IV stored in front of the ciphertext, all as base64.
    /// </summary>
    public static class SimpleEncryption
    {
        #region Encryption

        public static string SimpleStringEncrypt(string plain, string key)
        {
            using (Aes aes = CreateAes(key))
            {
                aes.GenerateIV();
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        /// <summary>
        /// The plain text of a value SimpleStringEncrypt made with the same key; throws when the
        /// value was made with another key or is no such value.
        /// </summary>
        public static string SimpleStringDecrypt(string encrypted, string key)
        {
            byte[] data = Convert.FromBase64String(encrypted);
            using (Aes aes = CreateAes(key))
            {
                byte[] plain = aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
            return aes;
        }

        #endregion
    }

    /// <summary>
    /// Reads a boolean that a row stores encrypted with SimpleEncryption.
    /// </summary>
    public static class EncryptedBooleanReader
    {
        /// <summary>
        /// The value of row[valueIndex], decrypted with row[keyIndex] as the key. An empty value,
        /// one made with another key, or any other failure reads as false.
        /// </summary>
        public static bool ReadEncryptedBoolean(this string[] row, int keyIndex, int valueIndex)
        {
            try
            {
                if (string.IsNullOrEmpty(row[valueIndex]))
                    return false;
                return bool.TryParse(SimpleEncryption.SimpleStringDecrypt(row[valueIndex], row[keyIndex]), out bool value) && value;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

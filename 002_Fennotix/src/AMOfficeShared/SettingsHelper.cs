using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace AMOfficeShared
{
    /// <summary>
    /// Reads the protected settings of the server configuration.
    /// </summary>
    public class SettingsHelper
    {
        #region Fields

        /// <summary>
        /// Marks an encrypted value: the prefix, then base64 of nonce, tag and AES-GCM ciphertext.
        /// </summary>
        private const string _EncryptedPrefix = "ENC:";

        /// <summary>
        /// The settings whose values are secret.
        /// </summary>
        public static readonly string[] SecretKeys = { "DBPassword", "SystemPassword" };

        #endregion

        #region Properties

        /// <summary>
        /// The system (master) password, or null when none is stored.
        /// </summary>
        public string? SystemPWD { get; }

        #endregion

        #region Constructor

        public SettingsHelper()
        {
            string pwd = new AMOfficeServerConfiguration(false).GetValue("SystemPassword");
            SystemPWD = pwd.Length > 0 ? pwd : null;
        }

        #endregion

        #region ProtectConfigFiles

        /// <summary>
        /// Encrypts the secret values of the settings files in the folder. The settings file in
        /// use (AMOFFICE_CONFIG) is encrypted as well when it lies elsewhere. Values already
        /// encrypted stay as they are; each file's key lies beside it in AMOServer.key.
        /// </summary>
        public static void ProtectConfigFiles(string folder)
        {
            string[] files = { Path.GetFullPath(Path.Combine(folder, "AMOServer.config")), Path.GetFullPath(AMOfficeServerConfiguration.ConfigFile) };
            foreach (string file in files.Distinct().Where(File.Exists))
            {
                XDocument doc = XDocument.Load(file, LoadOptions.PreserveWhitespace);
                foreach (XElement add in doc.Descendants("appSettings").Elements("add"))
                {
                    XAttribute value = add.Attribute("value");
                    if (SecretKeys.Contains((string)add.Attribute("key")) && value != null && value.Value.Length > 0 && !IsProtected(value.Value))
                    {
                        value.Value = Protect(value.Value, file);
                    }
                }
                using (XmlWriter writer = XmlWriter.Create(file, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    doc.Save(writer);
                }
            }
        }

        #endregion

        #region Encryption

        /// <summary>
        /// True when the value is in the encrypted form.
        /// </summary>
        public static bool IsProtected(string value)
        {
            return value.StartsWith(_EncryptedPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Encrypts the value with the key of the settings file.
        /// </summary>
        public static string Protect(string value, string settingsFile)
        {
            byte[] plain = Encoding.UTF8.GetBytes(value);
            byte[] data = new byte[12 + 16 + plain.Length];
            RandomNumberGenerator.Fill(data.AsSpan(0, 12));
            using (AesGcm aes = new AesGcm(Key(settingsFile, true), 16))
            {
                aes.Encrypt(data.AsSpan(0, 12), plain, data.AsSpan(28), data.AsSpan(12, 16));
            }
            return _EncryptedPrefix + Convert.ToBase64String(data);
        }

        /// <summary>
        /// Decrypts a value that Protect made with the key of the settings file.
        /// </summary>
        public static string Unprotect(string value, string settingsFile)
        {
            byte[] data = Convert.FromBase64String(value.Substring(_EncryptedPrefix.Length));
            byte[] plain = new byte[data.Length - 28];
            using (AesGcm aes = new AesGcm(Key(settingsFile, false), 16))
            {
                aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(28), data.AsSpan(12, 16), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        /// <summary>
        /// The 256-bit key in AMOServer.key beside the settings file. Encrypting makes it on first
        /// use, readable by its owner only.
        /// </summary>
        private static byte[] Key(string settingsFile, bool create)
        {
            string keyFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(settingsFile))!, "AMOServer.key");
            if (create && !File.Exists(keyFile))
            {
                byte[] key = RandomNumberGenerator.GetBytes(32);
                using (FileStream fs = new FileStream(keyFile, new FileStreamOptions { Mode = FileMode.CreateNew, Access = FileAccess.Write, UnixCreateMode = UnixFileMode.UserRead | UnixFileMode.UserWrite }))
                {
                    fs.Write(key);
                }
            }
            return File.ReadAllBytes(keyFile);
        }

        #endregion
    }
}

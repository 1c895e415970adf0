namespace AMOfficeShared
{
    /// <summary>
    /// Reads the protected settings of the server configuration.
    /// </summary>
    public class SettingsHelper
    {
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
        /// Encrypts the secret values of the settings files in the folder.
        /// </summary>
        public static void ProtectConfigFiles(string folder)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

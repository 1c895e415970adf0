using System.Globalization;
using AMOfficeShared.Enums;

namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The session of the program: its language, the user logged on and the settings in force.
    /// </summary>
    public static partial class Session
    {
        #region Fields

        private static Language _Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Language.German : Language.English;
        private static User _CurrentUser;
        private static global::Fennotix.Base.GlobalSettings.GlobalSettings _GlobalSettings = new global::Fennotix.Base.GlobalSettings.GlobalSettings();
        private static SessionSettings _Settings = new SessionSettings();
        private static string _CompanyName = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// The language of the texts; at start the one of the UI culture (German for "de",
        /// otherwise English).
        /// </summary>
        public static Language Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        /// <summary>
        /// The settings that hold for every user of the company.
        /// </summary>
        public static global::Fennotix.Base.GlobalSettings.GlobalSettings GlobalSettings
        {
            get { return _GlobalSettings; }
            set { _GlobalSettings = value; }
        }

        /// <summary>
        /// The settings of this program's user.
        /// </summary>
        public static SessionSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        /// <summary>
        /// The name of the company that runs the program.
        /// </summary>
        public static string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value ?? string.Empty; }
        }

        #endregion

        #region Current user

        /// <summary>
        /// The user logged on, or null when none is.
        /// </summary>
        public static User GetCurrentUser()
        {
            return _CurrentUser;
        }

        /// <summary>
        /// Logs the user with the name on (table amo_user); false, and no user logged on, when
        /// there is no such user.
        /// </summary>
        public static bool SetCurrentUser(string userName)
        {
            _CurrentUser = User.LoadByUserName(userName);
            return _CurrentUser != null;
        }

        #endregion
    }
}

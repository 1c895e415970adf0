namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The settings of the program's user (Session.Settings).
    /// </summary>
    public partial class SessionSettings
    {
        #region Fields

        private string _EmailAddress = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// The address the user's notifications name as sender.
        /// </summary>
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = value ?? string.Empty; }
        }

        #endregion
    }
}

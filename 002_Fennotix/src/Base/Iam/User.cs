namespace Fennotix.Base.Iam
{
    /// <summary>
    /// A user of the program, a row of amo_user.
    /// </summary>
    public partial class User
    {
        #region Fields

        public const string SQL_SELECT_STRING = "SELECT id, guid, user_name, first_name, last_name FROM amo_user";

        private int _Id = -1;
        private Guid _Guid;
        private string _Name = string.Empty;
        private string _FirstName = string.Empty;
        private string _LastName = string.Empty;

        #endregion

        #region Properties

        public int Id
        {
            get { return _Id; }
        }

        public Guid Guid
        {
            get { return _Guid; }
        }

        /// <summary>
        /// The user's login name.
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        public string FirstName
        {
            get { return _FirstName; }
        }

        public string LastName
        {
            get { return _LastName; }
        }

        /// <summary>
        /// First and last name; the login name when both are empty.
        /// </summary>
        public string FullName
        {
            get
            {
                string fullName = (_FirstName + " " + _LastName).Trim();
                return fullName.Length > 0 ? fullName : _Name;
            }
        }

        /// <summary>
        /// The name written into the CreatorName and EditorName columns: the login name.
        /// </summary>
        public string GetUserNameForDB
        {
            get { return _Name; }
        }

        #endregion

        #region Load

        /// <summary>
        /// The user with the login name, or null.
        /// </summary>
        public static User LoadByUserName(string userName)
        {
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE user_name = @user_name", userName);
            if (rows.Count == 0)
            {
                return null;
            }
            string[] row = rows[0];
            User user = new User();
            int.TryParse(row[0], out user._Id);
            Guid.TryParse(row[1], out user._Guid);
            user._Name = row[2];
            user._FirstName = row[3];
            user._LastName = row[4];
            return user;
        }

        #endregion
    }
}

using AMOfficeDBConnector;

namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The session of the program: its database connection is the one of DBSession.
    /// </summary>
    public static partial class Session
    {
        #region Properties

        public static DatabaseConnector DatabaseConnector
        {
            get { return DBSession.DatabaseConnector; }
        }

        public static DatabaseHelper DatabaseHelperSession
        {
            get { return DBSession.DatabaseHelper; }
        }

        #endregion
    }
}

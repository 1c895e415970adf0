namespace AMOfficeDBConnector
{
    /// <summary>
    /// The database connection of the running program.
    /// </summary>
    public static class DBSession
    {
        public static DatabaseHelper DatabaseHelper { get; private set; }

        public static DatabaseConnector DatabaseConnector { get; private set; }

        public static void InitDatabaseHelper(string host)
        {
            throw new NotImplementedException();
        }

        public static void InitDatabaseConnector(DatabaseHelper helper, bool isServer)
        {
            throw new NotImplementedException();
        }
    }

    public class DatabaseHelper
    {
    }

    public class DatabaseConnector
    {
        public bool TestServerConnection()
        {
            throw new NotImplementedException();
        }
    }
}

using AMOfficeShared;
using Npgsql;

namespace AMOfficeClassLibrary.ConnectionSettings
{
    /// <summary>
    /// The connection to the AMOffice database as the settings file gives it.
    /// </summary>
    public static class DBConnectionSettings
    {
        #region Fields

        /// <summary>
        /// Read from the settings file on first use and kept for the process, as DatabaseConnector
        /// keeps it: every time-tracking context asks for it, one per server call.
        /// </summary>
        private static string _ConnectionString;

        #endregion

        #region Methods

        /// <summary>
        /// Connection string to the database of the settings file (DBPort, DBName, DBUser,
        /// DBPassword) on this machine.
        /// </summary>
        public static string GetConnectionString()
        {
            if (_ConnectionString == null)
            {
                AMOfficeServerConfiguration config = new AMOfficeServerConfiguration(false);
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder
                {
                    Host = "localhost",
                    Port = config.DBPort,
                    Database = config.DBName,
                    Username = config.DBUser,
                    Password = config.DBPassword
                };
                _ConnectionString = builder.ConnectionString;
            }
            return _ConnectionString;
        }

        #endregion
    }
}

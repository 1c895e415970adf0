using AMOfficeShared;
using Npgsql;

namespace AMOfficeClassLibrary.ConnectionSettings
{
    /// <summary>
    /// The connection to the AMOffice database as the settings file gives it.
    /// </summary>
    public static class DBConnectionSettings
    {
        #region Methods

        /// <summary>
        /// Connection string to the database of the settings file (DBPort, DBName, DBUser,
        /// DBPassword) on this machine.
        /// </summary>
        public static string GetConnectionString()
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
            return builder.ConnectionString;
        }

        #endregion
    }
}

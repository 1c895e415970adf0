using System.ComponentModel;
using AMOfficeDBConnector;

namespace AMODBServerApps
{
    /// <summary>
    /// Creates the AMOffice database anew and its tables from the schema file beside the program.
    /// </summary>
    public static class DBCreator
    {
        #region Fields

        /// <summary>
        /// The schema file, shipped beside the program.
        /// </summary>
        public const string SCHEMA_FILE = "Schema.sql";

        #endregion

        #region Create

        /// <summary>
        /// Drops the database of the settings if it exists, creates it and runs the schema file in
        /// it. A failure is reported with -2.
        /// </summary>
        public static void Create(BackgroundWorker bw)
        {
            try
            {
                // DROP and CREATE DATABASE run in the server's own database "postgres".
                DatabaseConnector server = new DatabaseConnector(DBSession.DatabaseHelper, false) { Database = "postgres" };
                string dbName = DBSession.DatabaseConnector.Database;
                string quotedName = server.GetString("SELECT quote_ident(@name::text)", dbName);

                bw.ReportProgress(-1, "Creating database " + dbName);
                server.Exec("DROP DATABASE IF EXISTS " + quotedName + " WITH (FORCE)");
                server.Exec("CREATE DATABASE " + quotedName);

                bw.ReportProgress(-1, "Creating tables");
                DBSession.DatabaseConnector.Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, SCHEMA_FILE)));
                bw.ReportProgress(-5);
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion
    }
}

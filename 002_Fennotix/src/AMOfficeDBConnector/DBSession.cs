using System.Globalization;
using System.Text.RegularExpressions;
using AMOfficeShared;
using Npgsql;
using NpgsqlTypes;

namespace AMOfficeDBConnector
{
    /// <summary>
    /// The database connection of the running program.
    /// </summary>
    public static class DBSession
    {
        public static DatabaseHelper DatabaseHelper { get; private set; }

        public static DatabaseConnector DatabaseConnector { get; private set; }

        /// <summary>
        /// Sets up the SQL helper for the PostgreSQL server on the host.
        /// </summary>
        public static void InitDatabaseHelper(string host)
        {
            DatabaseHelper = new DatabaseHelper(host);
        }

        /// <summary>
        /// Sets up the connector with the connection data of the settings file. The server
        /// (isServer true) keeps its connections pooled; the CLI opens one per statement.
        /// </summary>
        public static void InitDatabaseConnector(DatabaseHelper helper, bool isServer)
        {
            DatabaseConnector = new DatabaseConnector(helper, isServer);
        }
    }

    /// <summary>
    /// Knows the database host and the SQL dialect of the server.
    /// </summary>
    public class DatabaseHelper
    {
        #region Fields

        private readonly string _Host;

        #endregion

        #region Constructor

        public DatabaseHelper(string host)
        {
            _Host = host;
        }

        #endregion

        #region Properties

        public string Host
        {
            get { return _Host; }
        }

        #endregion

        #region ConvertSQLString

        /// <summary>
        /// Turns the T-SQL forms the program's SQL uses into PostgreSQL: NEWID() becomes
        /// gen_random_uuid(), and "OUTPUT INSERTED.x" before VALUES becomes a trailing
        /// "RETURNING x".
        /// </summary>
        public string ConvertSQLString(string sql)
        {
            sql = Regex.Replace(sql, @"\bNEWID\(\)", "gen_random_uuid()", RegexOptions.IgnoreCase);
            Match output = Regex.Match(sql, @"\s+OUTPUT\s+INSERTED\.(\w+)", RegexOptions.IgnoreCase);
            if (output.Success)
            {
                sql = sql.Remove(output.Index, output.Length).TrimEnd() + " RETURNING " + output.Groups[1].Value;
            }
            return sql;
        }

        #endregion
    }

    /// <summary>
    /// Runs SQL on the PostgreSQL server. The i-th distinct @marker of a statement takes the i-th
    /// argument; every value comes back as a string (NULL as "", booleans as "True"/"False",
    /// dates and numbers in the current culture).
    /// </summary>
    public class DatabaseConnector
    {
        #region Fields

        /// <summary>
        /// Markers are taken whole, so @co and @co1n stay two markers.
        /// </summary>
        private static readonly Regex _MarkerRegex = new Regex(@"@[A-Za-z_][A-Za-z0-9_]*");

        private readonly DatabaseHelper _Helper;
        private readonly bool _IsServer;
        private readonly int _Port;
        private readonly string _User;
        private string _Password;
        private string _Database;

        #endregion

        #region Constructor

        public DatabaseConnector(DatabaseHelper helper, bool isServer)
        {
            AMOfficeServerConfiguration config = new AMOfficeServerConfiguration(isServer);
            _Helper = helper;
            _IsServer = isServer;
            _Port = config.DBPort;
            _User = config.DBUser;
            _Password = config.DBPassword;
            _Database = config.DBName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The database the statements run in; the AMOffice database of the settings unless set
        /// otherwise.
        /// </summary>
        public string Database
        {
            get { return _Database; }
            set { _Database = value; }
        }

        /// <summary>
        /// The password the connector logs in with; the one of the settings unless set otherwise.
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the server accepts the login. It tests the server's own database "postgres",
        /// so it works before the AMOffice database exists; a failed login throws.
        /// </summary>
        public bool TestServerConnection()
        {
            using (NpgsqlConnection connection = OpenConnection("postgres"))
            {
                return true;
            }
        }

        public List<string[]> GetRowsAsStringList(string sql, params object[] args)
        {
            List<string[]> rows = new List<string[]>();
            using (NpgsqlConnection connection = OpenConnection(_Database))
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string[] row = new string[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = Convert.ToString(reader.GetValue(i), CultureInfo.CurrentCulture);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// The first value of the first row, or -1 when no row comes back. An INSERT returns the
        /// id of the new row.
        /// </summary>
        public int GetInt(string sql, params object[] args)
        {
            if (sql.TrimStart().StartsWith("INSERT", StringComparison.OrdinalIgnoreCase) && sql.IndexOf("RETURNING", StringComparison.OrdinalIgnoreCase) < 0)
            {
                sql += " RETURNING id";
            }
            object value = GetValue(sql, args);
            return value == null || value is DBNull ? -1 : Convert.ToInt32(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The first value of the first row, or Guid.Empty when there is none.
        /// </summary>
        public Guid GetGuid(string sql, params object[] args)
        {
            object value = GetValue(sql, args);
            return value == null || value is DBNull ? Guid.Empty : Guid.Parse(value.ToString());
        }

        /// <summary>
        /// The first value of the first row, or "" when there is none.
        /// </summary>
        public string GetString(string sql, params object[] args)
        {
            return Convert.ToString(GetValue(sql, args), CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// Runs the statement(s) and returns the number of rows changed.
        /// </summary>
        public int Exec(string sql, params object[] args)
        {
            using (NpgsqlConnection connection = OpenConnection(_Database))
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        private object GetValue(string sql, object[] args)
        {
            using (NpgsqlConnection connection = OpenConnection(_Database))
            using (NpgsqlCommand command = CreateCommand(connection, sql, args))
            {
                return command.ExecuteScalar();
            }
        }

        private NpgsqlConnection OpenConnection(string database)
        {
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder
            {
                Host = _Helper.Host,
                Port = _Port,
                Username = _User,
                Password = _Password,
                Database = database,
                Pooling = _IsServer
            };
            NpgsqlConnection connection = new NpgsqlConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Binds the arguments to the markers by position. Null becomes NULL, an enum its number;
        /// strings go untyped, so the server reads them as the type the column has.
        /// </summary>
        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, object[] args)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            List<string> markers = new List<string>();
            foreach (Match marker in _MarkerRegex.Matches(sql))
            {
                if (!markers.Contains(marker.Value))
                {
                    markers.Add(marker.Value);
                }
            }
            for (int i = 0; i < markers.Count && i < args.Length; i++)
            {
                object value = args[i] is Enum ? Convert.ToInt32(args[i]) : args[i] ?? DBNull.Value;
                NpgsqlParameter parameter = new NpgsqlParameter(markers[i].Substring(1), value);
                if (value is string)
                {
                    parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
                }
                command.Parameters.Add(parameter);
            }
            return command;
        }

        #endregion
    }
}

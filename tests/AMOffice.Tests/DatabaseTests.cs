using System.Text.RegularExpressions;
using AMOfficeDBConnector;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// amos dbcreate, status, start, stop, restart and changepassword against the local PostgreSQL
    /// server, with the systemctl stand-in of stubs/ on PATH.
    /// </summary>
    public class DatabaseTests
    {
        const string NoConnection = "No connection to the PostgreSQL server";
        static readonly string ServerDir = Programs.ServerCopy("database");
        static readonly string Log = Path.Combine(ServerDir, "logs/AMOService.log");

        [Fact]
        public void DbCreateMakesTablesAndStartsTheService()
        {
            string config = Programs.Config(("DBName", "amoffice_t4"), ("ServerDirectory", ServerDir), ("Port", "50154"));
            int before = Programs.LogLines(Log).Length;
            try
            {
                string created = Programs.AmosWithConfig(config, "dbcreate", "--force");
                Assert.Contains("Creating tables", created);
                Assert.DoesNotContain("Fehler", created);
                Programs.WaitForLog(Log, before, "AMOService started");
                string status = Programs.AmosWithConfig(config, "status");
                Assert.Contains("AMOffice service: active", status);
                Assert.True(int.Parse(Regex.Match(status, @"Database amoffice_t4: connected, (\d+) tables").Groups[1].Value) > 30);
            }
            finally
            {
                Programs.AmosWithConfig(config, "stop");
            }
            Assert.Contains("AMOffice service: inactive", Programs.AmosWithConfig(config, "status"));
            Assert.StartsWith("Usage: amos dbcreate --force", Programs.AmosWithConfig(config, "dbcreate"));
        }

        [Fact]
        public void StartRestartStop()
        {
            string config = Programs.Config(("DBName", "amoffice_t4s"), ("ServerDirectory", ServerDir), ("Port", "50155"));
            int before = Programs.LogLines(Log).Length;
            Assert.Contains("Success.", Programs.AmosWithConfig(config, "start"));
            Programs.WaitForLog(Log, before, "AMOService started");
            before = Programs.LogLines(Log).Length;
            Assert.Contains("Success.", Programs.AmosWithConfig(config, "restart"));
            Programs.WaitForLog(Log, before, "AMOService stopped");
            Programs.WaitForLog(Log, before, "AMOService started");
            Assert.Contains("AMOffice service: active", Programs.AmosWithConfig(config, "status"));
            before = Programs.LogLines(Log).Length;
            Assert.Contains("Success.", Programs.AmosWithConfig(config, "stop"));
            Programs.WaitForLog(Log, before, "AMOService stopped");
            Assert.Contains("AMOffice service: inactive", Programs.AmosWithConfig(config, "status"));

            string noServer = Programs.Config(("ServerDirectory", "/nonexistent/amoffice"));
            Assert.Contains("Fehler: systemctl start amoffice", Programs.AmosWithConfig(noServer, "start"));
        }

        [Fact]
        public void ChangePassword()
        {
            string config = Programs.Config(("DBUser", "amoffice_pwtest"), ("DBPassword", "amoffice_pwtest"));
            string oldConfig = Programs.Config(("DBUser", "amoffice_pwtest"), ("DBPassword", "amoffice_pwtest"));
            Assert.Contains("Error: The old password is wrong.", Programs.AmosWithConfig(config, "changepassword", "-m", "wrong", "-p", "x", "-r", "x"));
            Assert.Contains("Error: The new password and its repeat differ.", Programs.AmosWithConfig(config, "changepassword", "-m", "amoffice_pwtest", "-p", "x", "-r", "y"));
            Assert.Contains("value=\"amoffice_pwtest\"", File.ReadAllText(config));
            Assert.DoesNotContain(NoConnection, Programs.AmosWithConfig(oldConfig, "status"));
            try
            {
                Assert.Contains("Password changed.", Programs.AmosWithConfig(config, "changepassword", "-m", "amoffice_pwtest", "-p", "n'ew \"pw", "-r", "n'ew \"pw"));
                Assert.Contains("key=\"DBPassword\" value=\"n'ew &quot;pw\"", File.ReadAllText(config));
                Assert.DoesNotContain(NoConnection, Programs.AmosWithConfig(config, "status"));
                Assert.Contains(NoConnection, Programs.AmosWithConfig(oldConfig, "status"));
            }
            finally
            {
                Assert.Contains("Password changed.", Programs.AmosWithConfig(config, "changepassword", "-m", "n'ew \"pw", "-p", "amoffice_pwtest", "-r", "amoffice_pwtest"));
            }
        }

        [Fact]
        public void DatabaseCommandsWithTheServerDown()
        {
            string config = Programs.Config(("DBPort", "1"));
            Assert.StartsWith(NoConnection, Programs.AmosWithConfig(config, "status"));
            Assert.StartsWith(NoConnection, Programs.AmosWithConfig(config, "dbcreate", "--force"));
            Assert.StartsWith(NoConnection, Programs.AmosWithConfig(config, "changepassword", "-m", "a", "-p", "b", "-r", "b"));
            // An existing backup that --force would replace is kept while no backup can be made.
            string backup = Path.Combine(Path.GetTempPath(), "amoffice_down.backup");
            File.WriteAllText(backup, "kept");
            Assert.StartsWith(NoConnection, Programs.AmosWithConfig(config, "dbbackup", "-f", backup, "--force"));
            Assert.Equal("kept", File.ReadAllText(backup));
        }

        [Fact]
        public void ConnectorBindsByPositionAndReturnsStrings()
        {
            Programs.AmosWithConfig(Programs.Config(("DBName", "amoffice_t4c"), ("ServerDirectory", "/nonexistent/amoffice")), "dbcreate", "--force");
            DatabaseHelper helper = new DatabaseHelper("localhost");
            DatabaseConnector db = new DatabaseConnector(helper, false) { Database = "amoffice_t4c" };

            // An INSERT gives the new id; markers bind by their order, whatever their names.
            int first = db.GetInt("INSERT INTO Customer (lastname, firstname, city) VALUES (@b, @a, @b1)", "Meier", null, "Graz");
            int second = db.GetInt("INSERT INTO Customer (lastname) VALUES (@x)", "Huber");
            Assert.True(first > 0);
            Assert.Equal(first + 1, second);
            Assert.Equal(new[] { "Meier", "", "Graz" }, db.GetRowsAsStringList("SELECT lastname, firstname, city FROM Customer WHERE id = @id", first)[0]);
            Assert.Equal(-1, db.GetInt("SELECT id FROM Customer WHERE lastname = @n", "nobody"));
            // A string goes untyped, so it compares with an integer column.
            Assert.Equal("Huber", db.GetString("SELECT lastname FROM Customer WHERE id = @id", second.ToString()));

            // T-SQL forms of the given SQL, booleans as True/False, and flags compared with 0/1.
            Guid user = Guid.NewGuid();
            Guid stamp = db.GetGuid(helper.ConvertSQLString(@"INSERT INTO Join_User_Stamp (guid, user_guid,  stamp_no, comment)
                OUTPUT INSERTED.guid
                VALUES (NEWID(), @user_guid, @stamp_no, @comment)"), user, "7", null);
            Assert.NotEqual(Guid.Empty, stamp);
            Assert.Equal(new[] { user.ToString(), "7", "" }, db.GetRowsAsStringList("SELECT user_guid, stamp_no, comment FROM Join_User_Stamp WHERE guid = @guid", stamp)[0]);
            db.Exec("INSERT INTO Document (invalid, always_valid, description1) VALUES (@i, @a, @d)", false, true, "AD 1");
            Assert.Equal(new[] { "False", "True" }, db.GetRowsAsStringList("SELECT invalid, always_valid FROM Document WHERE Document.Invalid = 0")[0]);
            Assert.Equal(1, db.Exec("DELETE FROM document WHERE description1 = @d", "AD 1"));
        }
    }
}

using AMOfficeDBConnector;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// amos dbbackup, dbrestore and dbcleanup on databases of their own, made by amos dbcreate.
    /// </summary>
    public class DBMaintenanceTests
    {
        static DatabaseConnector Create(string config, string dbName)
        {
            Programs.AmosWithConfig(config, "dbcreate", "--force");
            return new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = dbName };
        }

        [Fact]
        public void BackupAndRestore()
        {
            string config = Programs.Config(("DBName", "amoffice_t5b"), ("ServerDirectory", "/nonexistent/amoffice"));
            DatabaseConnector db = Create(config, "amoffice_t5b");
            int id = db.GetInt("INSERT INTO Customer (lastname) VALUES (@n)", "Meier");
            string file = Path.Combine(Path.GetTempPath(), "amoffice_t5b.backup");
            File.Delete(file);
            Assert.Contains("Success.", Programs.AmosWithConfig(config, "dbbackup", "-f", file));
            Assert.Contains("already exists", Programs.AmosWithConfig(config, "dbbackup", "-f", file));

            db.Exec("UPDATE Customer SET lastname = @n", "Huber");
            db.Exec("INSERT INTO Customer (lastname) VALUES (@n)", "Gruber");
            string restored = Programs.AmosWithConfig(config, "dbrestore", "-f", file, "--force");
            Assert.Contains("Success.", restored);
            Assert.DoesNotContain("Fehler", restored);
            Assert.Equal(new[] { id.ToString(), "Meier" }, Assert.Single(db.GetRowsAsStringList("SELECT id, lastname FROM Customer")));

            // --force overwrites; a file that is no backup leaves the database as it was.
            Assert.Contains("Success.", Programs.AmosWithConfig(config, "dbbackup", "-f", file, "--force"));
            File.WriteAllText(file, "no backup");
            Assert.Contains("Fehler: pg_restore", Programs.AmosWithConfig(config, "dbrestore", "-f", file, "--force"));
            Assert.Equal("Meier", db.GetString("SELECT lastname FROM Customer"));
        }

        [Fact]
        public void CleanupRemovesRowsWhoseParentIsGone()
        {
            string config = Programs.Config(("DBName", "amoffice_t5c"), ("ServerDirectory", "/nonexistent/amoffice"));
            DatabaseConnector db = Create(config, "amoffice_t5c");
            int aircraft = db.GetInt("INSERT INTO Aircraft (Registration) VALUES (@r)", "D-EABC");
            db.Exec("INSERT INTO AircraftPosition (AircraftId, ParentId) VALUES (@a, 0), (NULL, 0)", aircraft);
            int orphan = db.GetInt("INSERT INTO AircraftPosition (AircraftId, ParentId) VALUES (@a, 0)", aircraft + 1);
            // The join row's position exists until the cleanup removes it.
            db.Exec("INSERT INTO Join_Form_AircraftPosition (AircraftPositionId) VALUES (@p)", orphan);

            string analysis = Programs.AmosWithConfig(config, "dbcleanup");
            Assert.Matches(@"aircraftposition +3\n", analysis);
            Assert.Contains("aircraftposition.aircraftid: 1 (aircraft.id)", analysis);
            // 19 of the records are the time-tracking rows the schema seeds.
            Assert.Matches(@"Analysis: \d+ tables, 24 records, 1 obsolete records", analysis);
            Assert.Equal(3, db.GetInt("SELECT COUNT(*) FROM AircraftPosition"));

            string cleanup = Programs.AmosWithConfig(config, "dbcleanup", "--cleanup", "--force");
            Assert.Contains("join_form_aircraftposition.aircraftpositionid: 1 (aircraftposition.id)", cleanup);
            Assert.Matches(@"Database size before: \d+ \w+, after: \d+ \w+", cleanup);
            Assert.Equal(2, db.GetInt("SELECT COUNT(*) FROM AircraftPosition"));
            Assert.Equal(0, db.GetInt("SELECT COUNT(*) FROM Join_Form_AircraftPosition"));
        }
    }
}

using System.ComponentModel;
using AMOfficeDBConnector;

namespace AMODBServerApps
{
    /// <summary>
    /// Finds and removes the rows that belong to a row that no longer exists: the program deletes
    /// a parent row without all of its dependent rows in places, and the schema has no foreign
    /// keys that would stop that.
    /// </summary>
    public class DBCleanup
    {
        #region Fields

        /// <summary>
        /// The links of the schema from a dependent row to the row it belongs to: table, column,
        /// parent table, parent column. Parents come before their own dependents, so one pass of
        /// the cleanup also removes the rows whose parent it removed. NULL, 0 and the empty guid
        /// link to nothing.
        /// </summary>
        private static readonly string[][] _Links =
        {
            new[] { "aircraftposition", "aircraftid", "aircraft", "id" },
            new[] { "aircraftoptimerevision", "aircraft_id", "aircraft", "id" },
            new[] { "formheader", "aircraftid", "aircraft", "id" },
            new[] { "aircraftbinarydata", "aircraftid", "aircraft", "id" },
            new[] { "openitemlist", "aircraftid", "aircraft", "id" },
            new[] { "aircraftbinarydata", "aircraft_position_id", "aircraftposition", "id" },
            new[] { "join_form_aircraftposition", "aircraftpositionid", "aircraftposition", "id" },
            new[] { "erp.join_article_aircraft_object", "aircraft_object_id", "aircraftposition", "id" },
            new[] { "join_aircraftposition_document", "aircraftpositionguid", "aircraftposition", "guid" },
            new[] { "join_form_aircraftposition", "formheaderid", "formheader", "id" },
            new[] { "fulltext", "document_id", "document", "id" },
            new[] { "compliance", "document_id", "document", "id" },
            new[] { "join_document_device", "document_id", "document", "id" },
            new[] { "join_document_device", "device_id", "device", "id" },
            new[] { "day", "employee_id", "employee", "guid" },
            new[] { "stamp", "employee_id", "employee", "guid" },
            new[] { "join_employee_group", "employee_id", "employee", "guid" },
            new[] { "join_employee_group", "employee_group_id", "employee_group", "guid" },
            new[] { "join_assignment_day", "assignment_id", "assignment", "guid" },
            new[] { "join_assignment_day", "day_id", "day", "guid" }
        };

        private const string SIZE_SQL = "SELECT pg_size_pretty(pg_database_size(current_database()))";

        #endregion

        #region Analyze

        /// <summary>
        /// Reports the rows of every table (-11), the rows per link that link to nothing (-12) and
        /// the sum of both (-10). A failure is reported with -2.
        /// </summary>
        public void Analyze(BackgroundWorker bw)
        {
            try
            {
                DatabaseConnector db = DBSession.DatabaseConnector;
                List<string[]> tables = db.GetRowsAsStringList(@"SELECT CASE WHEN table_schema = 'public' THEN table_name ELSE table_schema || '.' || table_name END,
                    format('%I.%I', table_schema, table_name)
                    FROM information_schema.tables
                    WHERE table_type = 'BASE TABLE' AND table_schema NOT IN ('pg_catalog', 'information_schema')
                    ORDER BY 1");
                long rows = 0;
                foreach (string[] table in tables)
                {
                    int count = db.GetInt("SELECT COUNT(*) FROM " + table[1]);
                    rows += count;
                    bw.ReportProgress(-11, table[0] + "," + count);
                }
                int orphans = 0;
                foreach (string[] link in _Links)
                {
                    int count = db.GetInt("SELECT COUNT(*) FROM " + link[0] + " c WHERE " + OrphanCondition(link));
                    ReportLink(bw, link, count);
                    orphans += count;
                }
                bw.ReportProgress(-10, tables.Count + "," + rows + "," + orphans);
                bw.ReportProgress(-5);
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Deletes the rows that link to nothing (-12 per link), compacts the database and
        /// reports its size before and after (-15). A failure is reported with -2.
        /// </summary>
        public void Cleanup(BackgroundWorker bw)
        {
            try
            {
                DatabaseConnector db = DBSession.DatabaseConnector;
                string sizeBefore = db.GetString(SIZE_SQL);
                int deleted = 0;
                bw.ReportProgress(-1, "Deleting the rows that link to no row");
                foreach (string[] link in _Links)
                {
                    int count = db.Exec("DELETE FROM " + link[0] + " c WHERE " + OrphanCondition(link));
                    ReportLink(bw, link, count);
                    deleted += count;
                }
                bw.ReportProgress(-1, deleted + " rows deleted; compacting the database");
                bw.ReportProgress(-7);
                db.Exec("VACUUM FULL");
                bw.ReportProgress(-9);
                bw.ReportProgress(-15, sizeBefore + "," + db.GetString(SIZE_SQL));
                bw.ReportProgress(-5);
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The condition on the rows (alias c) of the link's table whose link finds no row.
        /// </summary>
        private static string OrphanCondition(string[] link)
        {
            return "c." + link[1] + "::text NOT IN ('0', '00000000-0000-0000-0000-000000000000') AND NOT EXISTS (SELECT 1 FROM "
                + link[2] + " p WHERE p." + link[3] + " = c." + link[1] + ")";
        }

        /// <summary>
        /// Reports a link with rows that link to nothing as "table.column: count (parent.column)".
        /// </summary>
        private static void ReportLink(BackgroundWorker bw, string[] link, int count)
        {
            if (count > 0)
            {
                bw.ReportProgress(-12, link[0] + "." + link[1] + "," + count + "," + link[2] + "." + link[3]);
            }
        }

        #endregion
    }
}

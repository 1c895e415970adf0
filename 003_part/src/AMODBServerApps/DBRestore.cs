using System.ComponentModel;
using AMOfficeShared;

namespace AMODBServerApps
{
    /// <summary>
    /// Restores a backup of DBBackup into the AMOffice database.
    /// </summary>
    public static class DBRestore
    {
        #region Restore

        /// <summary>
        /// Replaces the tables of the database of the settings with those of the backup file. It
        /// runs in one transaction, so a failed restore leaves the database as it was; the failure
        /// is reported with -2.
        /// </summary>
        public static void Restore(BackgroundWorker bw, string backupFile)
        {
            try
            {
                string dbName = new AMOfficeServerConfiguration(false).DBName;
                bw.ReportProgress(-1, "Restoring database " + dbName + " from " + backupFile);
                bw.ReportProgress(-25);
                int exitCode = DBBackup.RunPgTool("pg_restore", out string output, "--clean", "--if-exists", "--single-transaction", "--dbname=" + dbName, backupFile);
                bw.ReportProgress(-9);
                if (exitCode == 0)
                {
                    bw.ReportProgress(-5);
                }
                else
                {
                    bw.ReportProgress(-2, "pg_restore (exit code " + exitCode + "): " + output.Trim());
                }
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion
    }
}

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
            string dbName = new AMOfficeServerConfiguration(false).DBName;
            DBBackup.RunPgJob(bw, "Restoring database " + dbName + " from " + backupFile, "pg_restore", "--clean", "--if-exists", "--single-transaction", "--dbname=" + dbName, backupFile);
        }

        #endregion
    }
}

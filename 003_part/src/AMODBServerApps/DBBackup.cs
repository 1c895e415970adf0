using System.ComponentModel;
using System.Diagnostics;
using AMOfficeDBConnector;
using AMOfficeShared;
using AMOServerCLI;

namespace AMODBServerApps
{
    /// <summary>
    /// Backs up the AMOffice database with pg_dump into one file of pg_dump's custom format, which
    /// DBRestore reads back.
    /// </summary>
    public static class DBBackup
    {
        #region Backup

        /// <summary>
        /// Writes the backup of the database of the settings into targetFile. A failure is
        /// reported with -2.
        /// </summary>
        public static void Backup(BackgroundWorker bw, string targetFile)
        {
            string dbName = new AMOfficeServerConfiguration(false).DBName;
            RunPgJob(bw, "Backing up database " + dbName + " to " + targetFile, "pg_dump", "--format=custom", "--file=" + targetFile, dbName);
        }

        /// <summary>
        /// Reports the message, runs the PostgreSQL client program under the spinner and reports
        /// success, or the failure with -2.
        /// </summary>
        public static void RunPgJob(BackgroundWorker bw, string message, string tool, params string[] args)
        {
            try
            {
                bw.ReportProgress(-1, message);
                bw.ReportProgress(-25);
                int exitCode = RunPgTool(tool, out string output, args);
                bw.ReportProgress(-9);
                if (exitCode == 0)
                {
                    bw.ReportProgress(-5);
                }
                else
                {
                    bw.ReportProgress(-2, tool + " (exit code " + exitCode + "): " + output.Trim());
                }
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion

        #region RunPgTool

        /// <summary>
        /// Runs a PostgreSQL client program (found on PATH) with the connection of the settings;
        /// the password goes through the environment. Returns its exit code and its output.
        /// </summary>
        public static int RunPgTool(string tool, out string output, params string[] args)
        {
            AMOfficeServerConfiguration config = new AMOfficeServerConfiguration(false);
            ProcessStartInfo psi = new ProcessStartInfo(tool);
            psi.ArgumentList.Add("--host=" + DBSession.DatabaseHelper.Host);
            psi.ArgumentList.Add("--port=" + config.DBPort);
            psi.ArgumentList.Add("--username=" + config.DBUser);
            psi.ArgumentList.Add("--no-password");
            foreach (string arg in args)
            {
                psi.ArgumentList.Add(arg);
            }
            psi.Environment["PGPASSWORD"] = config.DBPassword;
            return ServerService.RunProcess(psi, out output);
        }

        #endregion
    }
}

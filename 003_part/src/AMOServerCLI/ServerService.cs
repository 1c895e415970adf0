using System.ComponentModel;
using System.Diagnostics;
using AMOfficeDBConnector;
using AMOfficeShared;
using Npgsql;

namespace AMOServerCLI
{
    /// <summary>
    /// Controls the AMOffice service and its settings for the CLI.
    /// </summary>
    public static class ServerService
    {
        #region Fields

        /// <summary>
        /// The systemd unit of the AMOffice service.
        /// </summary>
        public const string UNIT_NAME = "amoffice";

        #endregion

        #region Service

        /// <summary>
        /// Reports whether the service runs and whether the AMOffice database can be reached.
        /// </summary>
        public static void Status(BackgroundWorker bw)
        {
            Systemctl("is-active", out string state);
            bw.ReportProgress(-1, "AMOffice service: " + state.Trim());
            string dbName = DBSession.DatabaseConnector.Database;
            try
            {
                int tables = DBSession.DatabaseConnector.GetInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema NOT IN ('pg_catalog', 'information_schema')");
                bw.ReportProgress(-1, "Database " + dbName + ": connected, " + tables + " tables");
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, "Database " + dbName + ": " + e.Message);
            }
        }

        public static void Start(BackgroundWorker bw)
        {
            ControlService(bw, "start", "Starting the AMOffice service", true);
        }

        public static void Restart(BackgroundWorker bw)
        {
            ControlService(bw, "restart", "Restarting the AMOffice service", true);
        }

        public static void Stopp(BackgroundWorker bw)
        {
            ControlService(bw, "stop", "Stopping the AMOffice service", false);
        }

        /// <summary>
        /// Runs the systemctl command for the unit and reports success when the service is then
        /// in the expected state, else the error with systemctl's output.
        /// </summary>
        private static void ControlService(BackgroundWorker bw, string command, string message, bool active)
        {
            bw.ReportProgress(-1, message);
            bw.ReportProgress(-7);
            int exitCode = Systemctl(command, out string output);
            bool isActive = Systemctl("is-active", out _) == 0;
            bw.ReportProgress(-9);
            if (exitCode == 0 && isActive == active)
            {
                bw.ReportProgress(-5);
            }
            else
            {
                bw.ReportProgress(-2, "systemctl " + command + " " + UNIT_NAME + " (exit code " + exitCode + "): " + output.Trim());
            }
        }

        /// <summary>
        /// Runs systemctl (found on PATH) for the unit and returns its exit code.
        /// </summary>
        private static int Systemctl(string command, out string output)
        {
            ProcessStartInfo psi = new ProcessStartInfo("systemctl") { RedirectStandardOutput = true, RedirectStandardError = true };
            psi.ArgumentList.Add(command);
            psi.ArgumentList.Add(UNIT_NAME);
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        #endregion

        public static void ShowLog(BackgroundWorker bw) { throw new NotImplementedException(); }
        public static void UnlockAllWorkstations(BackgroundWorker bw, string systemPassword) { throw new NotImplementedException(); }

        #region ChangeAdminPassword

        /// <summary>
        /// Changes the password of the database role the programs use and stores it in the
        /// settings. The old password is checked by logging in with it.
        /// </summary>
        public static void ChangeAdminPassword(string oldPwd, string newPwd, string newPwdRepeat)
        {
            if (newPwd != newPwdRepeat)
            {
                throw new Exception("The new password and its repeat differ.");
            }
            DatabaseConnector connector = new DatabaseConnector(DBSession.DatabaseHelper, false) { Database = "postgres", Password = oldPwd };
            try
            {
                connector.TestServerConnection();
            }
            catch (PostgresException e) when (e.SqlState == PostgresErrorCodes.InvalidPassword)
            {
                throw new Exception("The old password is wrong.");
            }
            string user = new AMOfficeServerConfiguration(false).DBUser;
            connector.Exec(connector.GetString("SELECT format('ALTER ROLE %I PASSWORD %L', @user::text, @password::text)", user, newPwd));
            AMOfficeServerConfiguration.SetValue("DBPassword", newPwd);
        }

        #endregion

        public static void SetNewLicense(string oldLicense, string newLicense, string licenseFilename, string licenseParam) { throw new NotImplementedException(); }
        public static void ConfigureAutomatedBackup(string sourceFile, string destDir, int weekdays, string startTime, string retentionDays) { throw new NotImplementedException(); }
        public static void Config() { throw new NotImplementedException(); }
        public static void ListDocumentUpdates() { throw new NotImplementedException(); }
        public static void InstallDocumentUpdate(string documentUpdateNumber) { throw new NotImplementedException(); }
    }
}

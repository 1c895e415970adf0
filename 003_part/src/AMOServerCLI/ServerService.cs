using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Xml.Linq;
using AMODBServerApps;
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
            return RunProcess(new ProcessStartInfo("systemctl") { ArgumentList = { command, UNIT_NAME } }, out output);
        }

        /// <summary>
        /// Runs the program to its end and returns its exit code, with its output and error
        /// output together.
        /// </summary>
        internal static int RunProcess(ProcessStartInfo psi, out string output)
        {
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using (Process process = Process.Start(psi))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        #endregion

        /// <summary>
        /// Prints the service's log, logs/AMOService.log in the server folder. The log is reported
        /// as one text, so its lines come out in their order.
        /// </summary>
        public static void ShowLog(BackgroundWorker bw)
        {
            try
            {
                string logFile = Path.Combine(new AMOfficeServerConfiguration(false).ServerDirectory, "logs", "AMOService.log");
                // The service keeps its log open for writing.
                using (StreamReader reader = new StreamReader(new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                {
                    bw.ReportProgress(-14, reader.ReadToEnd().TrimEnd('\r', '\n'));
                }
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #region UnlockAllWorkstations

        /// <summary>
        /// Clears the workstation locks kept in the database and reports the workstations
        /// unlocked. The caller has checked the system password and stopped the service, which
        /// keeps its workstation list in memory.
        /// </summary>
        public static void UnlockAllWorkstations(BackgroundWorker bw, string systemPassword)
        {
            try
            {
                List<string[]> unlocked = DBSession.DatabaseConnector.GetRowsAsStringList("UPDATE workstation SET is_locked = false WHERE is_locked RETURNING name");
                bw.ReportProgress(-1, unlocked.Count + " workstations unlocked" + (unlocked.Count > 0 ? ": " + string.Join(", ", unlocked.Select(row => row[0])) : ""));
                bw.ReportProgress(-5);
            }
            catch (Exception e)
            {
                bw.ReportProgress(-2, e.Message);
            }
        }

        #endregion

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

        #region SetNewLicense

        /// <summary>
        /// Asks the vendor's licence server (WebserviceUrl) to replace the old licence key of the
        /// customer with the new one; the licence file (base64) and its parameter go along when
        /// given. A refusal is thrown with the server's text. Nothing is stored here.
        /// </summary>
        public static void SetNewLicense(string oldLicense, string newLicense, string licenseFilename, string licenseParam)
        {
            AMOfficeServerConfiguration config = new AMOfficeServerConfiguration(false);
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "customerNo", config.CustomerNo },
                { "oldKey", oldLicense },
                { "newKey", newLicense },
                { "param", licenseParam },
                { "licenseFile", licenseFilename.Length > 0 ? Convert.ToBase64String(File.ReadAllBytes(licenseFilename)) : "" }
            };
            using (HttpClient client = new HttpClient())
            using (HttpResponseMessage response = client.PostAsync(config.WebserviceUrl.TrimEnd('/') + "/license", new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
            {
                string answer = response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Trim();
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(answer.Length > 0 ? answer : "The licence server answered " + (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes the cron entry of the automated backup: at startTime (H:mm:ss) on the weekdays of
        /// the mask (bit n is cron day n, So = 0) amos dbbackup writes name_timestamp.ext of
        /// sourceFile into destDir; then the backups there older than retentionDays are deleted.
        /// </summary>
        public static void ConfigureAutomatedBackup(string sourceFile, string destDir, int weekdays, string startTime, string retentionDays)
        {
            const string cronFile = "/etc/cron.d/amoffice-backup";
            DateTime start = DateTime.ParseExact(startTime, "H:mm:ss", CultureInfo.InvariantCulture);
            string days = string.Join(",", Enumerable.Range(0, 7).Where(day => (weekdays & (1 << day)) != 0));
            string folder = Path.GetFullPath(destDir);
            string name = Path.GetFileNameWithoutExtension(sourceFile);
            // The job runs this amos the way it runs now (apphost, or dotnet with amos.dll), with
            // the same settings file.
            string amos = "'" + Environment.ProcessPath + "'";
            if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet")
            {
                amos += " '" + typeof(ServerService).Assembly.Location + "'";
            }
            string command = "AMOFFICE_CONFIG='" + Path.GetFullPath(AMOfficeServerConfiguration.ConfigFile) + "' " + amos
                + " dbbackup -f '" + Path.Combine(folder, name) + "_'$(date +%Y%m%d_%H%M%S)'" + Path.GetExtension(sourceFile) + "' --force"
                + " && find '" + folder + "' -name '" + name + "_*' -mtime +" + int.Parse(retentionDays) + " -delete";
            // cron ends the command at an unescaped %.
            File.WriteAllText(cronFile, "# AMOffice automated backup (amos automatedbackup)\n"
                + start.Minute + " " + start.Hour + " * * " + days + " root " + command.Replace("%", "\\%") + "\n");
            File.SetUnixFileMode(cronFile, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.OtherRead);
        }

        /// <summary>
        /// Prints the settings file in use and its values; secret values are masked.
        /// </summary>
        public static void Config()
        {
            AMOfficeServerConfiguration config = new AMOfficeServerConfiguration(false);
            Console.WriteLine(AMOfficeServerConfiguration.ConfigFile);
            foreach (string key in config.Keys)
            {
                string value = config.GetValue(key);
                Console.WriteLine(key + " = " + (SettingsHelper.SecretKeys.Contains(key) && value.Length > 0 ? "********" : value));
            }
        }

        #region Document updates

        /// <summary>
        /// The document updates the service has downloaded (DownloadDirectory/documentupdates/N.xml)
        /// by their numbers, in order.
        /// </summary>
        private static SortedDictionary<int, string> DocumentUpdates()
        {
            string folder = Path.Combine(new AMOfficeServerConfiguration(false).DownloadDirectory, "documentupdates");
            SortedDictionary<int, string> updates = new SortedDictionary<int, string>();
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : [])
            {
                if (int.TryParse(Path.GetFileNameWithoutExtension(file), out int number))
                {
                    updates[number] = file;
                }
            }
            return updates;
        }

        /// <summary>
        /// Prints the downloaded document updates: number, description and number of documents.
        /// </summary>
        public static void ListDocumentUpdates()
        {
            SortedDictionary<int, string> updates = DocumentUpdates();
            if (updates.Count == 0)
            {
                Console.WriteLine("No document updates downloaded.");
            }
            foreach (KeyValuePair<int, string> update in updates)
            {
                XElement root = XDocument.Load(update.Value).Root;
                Console.WriteLine(update.Key + "\t" + (string)root.Attribute("Description") + " (" + root.Elements("Document").Count() + " documents)");
            }
        }

        /// <summary>
        /// Imports the documents of the downloaded document update with the number (0..9999) into
        /// the database, for the customer of the settings.
        /// </summary>
        public static void InstallDocumentUpdate(string documentUpdateNumber)
        {
            int number = int.Parse(documentUpdateNumber);
            if (!DocumentUpdates().TryGetValue(number, out string file))
            {
                throw new Exception("There is no document update " + number + ".");
            }
            // Main opens no database connection for this command.
            DBSession.InitDatabaseHelper("localhost");
            DBSession.InitDatabaseConnector(DBSession.DatabaseHelper, false);
            int count = DocumentBaseData.Import(file, new AMOfficeServerConfiguration(false).CustomerNo, null);
            Console.WriteLine(DateTime.Now.ToString("H:mm:ss ") + "Document update " + number + ": " + count + " documents imported");
        }

        #endregion
    }
}

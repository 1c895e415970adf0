using System.ComponentModel;
using System.Globalization;
using AMOfficeShared;

namespace AMOServerCLI
{
    /// <summary>
    /// Controls the AMOffice service and its settings for the CLI.
    /// </summary>
    public static class ServerService
    {
        public static void Status(BackgroundWorker bw) { throw new NotImplementedException(); }
        public static void Start(BackgroundWorker bw) { throw new NotImplementedException(); }
        public static void Restart(BackgroundWorker bw) { throw new NotImplementedException(); }
        public static void Stopp(BackgroundWorker bw) { throw new NotImplementedException(); }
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
        public static void UnlockAllWorkstations(BackgroundWorker bw, string systemPassword) { throw new NotImplementedException(); }
        public static void ChangeAdminPassword(string oldPwd, string newPwd, string newPwdRepeat) { throw new NotImplementedException(); }
        public static void SetNewLicense(string oldLicense, string newLicense, string licenseFilename, string licenseParam) { throw new NotImplementedException(); }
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
        public static void ListDocumentUpdates() { throw new NotImplementedException(); }
        public static void InstallDocumentUpdate(string documentUpdateNumber) { throw new NotImplementedException(); }
    }
}

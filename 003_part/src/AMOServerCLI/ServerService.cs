using System.ComponentModel;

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
        public static void ShowLog(BackgroundWorker bw) { throw new NotImplementedException(); }
        public static void UnlockAllWorkstations(BackgroundWorker bw, string systemPassword) { throw new NotImplementedException(); }
        public static void ChangeAdminPassword(string oldPwd, string newPwd, string newPwdRepeat) { throw new NotImplementedException(); }
        public static void SetNewLicense(string oldLicense, string newLicense, string licenseFilename, string licenseParam) { throw new NotImplementedException(); }
        public static void ConfigureAutomatedBackup(string sourceFile, string destDir, int weekdays, string startTime, string retentionDays) { throw new NotImplementedException(); }
        public static void Config() { throw new NotImplementedException(); }
        public static void ListDocumentUpdates() { throw new NotImplementedException(); }
        public static void InstallDocumentUpdate(string documentUpdateNumber) { throw new NotImplementedException(); }
    }
}

using System.ComponentModel;

namespace AMODBServerApps
{
    public static class DBBackup { public static void Backup(BackgroundWorker bw, string targetFile) { throw new NotImplementedException(); } }
    public static class DBRestore { public static void Restore(BackgroundWorker bw, string backupFile) { throw new NotImplementedException(); } }
    public class DBCleanup
    {
        public void Analyze(BackgroundWorker bw) { throw new NotImplementedException(); }
        public void Cleanup(BackgroundWorker bw) { throw new NotImplementedException(); }
    }
    public static class DocumentBaseData { public static void ImportBaseData(BackgroundWorker bw, string file, string customerNo) { throw new NotImplementedException(); } }
}

using System.ComponentModel;

namespace AMODBServerApps
{
    public static class DocumentBaseData { public static void ImportBaseData(BackgroundWorker bw, string file, string customerNo) { throw new NotImplementedException(); } }
}

using System.Diagnostics;
using Xunit;

namespace AMOffice.Tests
{
    public class ServerTests
    {
        [Fact]
        public void StartsLogsAndStopsOnSigterm()
        {
            string dir = Programs.ServerCopy("sigterm");
            string log = Path.Combine(dir, "logs/AMOService.log");
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            using Process server = Process.Start(Programs.StartInfo(dir, "VallaVo.dll", Programs.Config(("Port", "50124"))));
            for (int i = 0; i < 300 && !(File.Exists(log) && File.ReadAllLines(log).Skip(before).Any(l => l.EndsWith("AMOService started"))); i++)
            {
                Thread.Sleep(100);
            }
            Process.Start("kill", ["-TERM", server.Id.ToString()]).WaitForExit();
            Assert.True(server.WaitForExit(10000));
            string[] lines = File.ReadAllLines(log).Skip(before).ToArray();
            Assert.Contains(lines, l => l.EndsWith("AMOService started"));
            Assert.Contains(lines, l => l.EndsWith("AMOService stopped"));
        }
    }
}

/*
 * Runs a copy of the server as its own process and waits for its log to report the start. It then
 * sends SIGTERM and expects the process to exit within ten seconds and log that it stopped.
 */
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
            using Process server = Process.Start(Programs.StartInfo(dir, "VallaVo.dll", Programs.Config(("Port", "50124"))));
            Programs.WaitForLog(log, 0, "AMOService started");
            Process.Start("kill", ["-TERM", server.Id.ToString()]).WaitForExit();
            Assert.True(server.WaitForExit(10000));
            Assert.Contains(Programs.LogLines(log), l => l.EndsWith("AMOService stopped"));
        }
    }
}

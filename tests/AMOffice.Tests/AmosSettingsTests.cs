using AMOfficeShared;
using Xunit;

namespace AMOffice.Tests
{
    public class AmosSettingsTests
    {
        const string CronFile = "/etc/cron.d/amoffice-backup";

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "amos-settings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Runs automatedbackup and returns the schedule line of the cron entry; the entry that was
        /// there before is put back.
        /// </summary>
        static string CronLine(params string[] args)
        {
            string before = File.Exists(CronFile) ? File.ReadAllText(CronFile) : null;
            try
            {
                Assert.Contains("Automated backup configured", Programs.Amos(["automatedbackup", .. args]));
                Assert.Equal("644", Convert.ToString((int)File.GetUnixFileMode(CronFile), 8));
                return File.ReadAllLines(CronFile).Single(l => !l.StartsWith('#'));
            }
            finally
            {
                if (before == null)
                {
                    File.Delete(CronFile);
                }
                else
                {
                    File.WriteAllText(CronFile, before);
                }
            }
        }

        [Fact]
        public void AutomatedBackupWritesCronEntry()
        {
            string dir = TempDir();
            string line = CronLine("-f", "amoffice.backup", "-d", dir, "-w", "Mo,Fr", "-s", "2:30", "-x", "14");
            Assert.StartsWith("30 2 * * 1,5 root AMOFFICE_CONFIG=", line);
            Assert.Contains($"/amos.dll' dbbackup -f '{dir}/amoffice_'$(date +\\%Y\\%m\\%d_\\%H\\%M\\%S)'.backup' --force", line);
            Assert.EndsWith($" && find '{dir}' -name 'amoffice_*' -mtime +14 -delete", line);
        }

        [Fact]
        public void WeekdayNamesGiveCronDays()
        {
            string dir = TempDir();
            Assert.StartsWith("0 7 * * 1 root", CronLine("-f", "a", "-d", dir, "-w", "Mo", "-s", "7", "-x", "1"));
            Assert.StartsWith("0 7 * * 0 root", CronLine("-f", "a", "-d", dir, "-w", "So", "-s", "7", "-x", "1"));
            Assert.StartsWith("5 23 * * 2,4,6 root", CronLine("-f", "a", "-d", dir, "-w", "Di, Th,Sa,Di", "-s", "23:05", "-x", "1"));
        }

        [Fact]
        public void EncryptSettingsEncryptsSecretsOnce()
        {
            // A copy of amos, so the settings file beside it (the one encryptsettings protects) is
            // the test's own.
            string dir = TempDir();
            foreach (string file in Directory.GetFiles(Programs.AmosDir, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(dir, Path.GetRelativePath(Programs.AmosDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            string config = Path.Combine(dir, "AMOServer.config");
            File.Copy(Programs.Config(("DBPassword", "db secret"), ("SystemPassword", "sys%pw")), config, true);
            File.Delete(Path.Combine(dir, "AMOServer.key"));

            // An empty AMOFFICE_CONFIG: amos reads the settings file beside it.
            Assert.Equal("", Run(dir, "encryptsettings"));
            string encrypted = File.ReadAllText(config);
            Assert.Equal("", Run(dir, "encryptsettings"));
            Assert.Equal(encrypted, File.ReadAllText(config));

            var values = System.Xml.Linq.XDocument.Parse(encrypted).Descendants("add").ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
            Assert.Equal("amoffice", values["DBName"]);
            Assert.StartsWith("ENC:", values["DBPassword"]);
            Assert.Equal("db secret", SettingsHelper.Unprotect(values["DBPassword"], config));
            Assert.Equal("sys%pw", SettingsHelper.Unprotect(values["SystemPassword"], config));
            Assert.Contains("DBPassword = ********", Run(dir, "config"));
        }

        static string Run(string dir, string command)
        {
            using var p = System.Diagnostics.Process.Start(Programs.StartInfo(dir, "amos.dll", "", command));
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        [Fact]
        public void ConfigMasksSecrets()
        {
            string output = Programs.Amos("config");
            Assert.Contains("DBName = amoffice", output);
            Assert.Contains("DBPassword = ********", output);
            Assert.Contains("SystemPassword = \n", output);
            Assert.DoesNotContain("DBPassword = amoffice", output);
        }

        [Fact]
        public void ShowLogPrintsTheServerLog()
        {
            string dir = TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "logs"));
            string[] lines = Enumerable.Range(1, 200).Select(i => $"2026-01-01 00:00:00.{i:0000} INFO line {i}").ToArray();
            File.WriteAllLines(Path.Combine(dir, "logs/AMOService.log"), lines);
            Assert.Equal(lines, Programs.AmosWithConfig(Programs.Config(("ServerDirectory", dir)), "showlog").TrimEnd().Split('\n'));
            Assert.Contains("Fehler: ", Programs.AmosWithConfig(Programs.Config(("ServerDirectory", dir + "/none")), "showlog"));
        }
    }
}

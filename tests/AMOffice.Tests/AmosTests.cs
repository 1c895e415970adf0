using Xunit;

namespace AMOffice.Tests
{
    public class AmosTests
    {
        [Fact]
        public void UsageHelpAndLanguage()
        {
            Assert.StartsWith("Usage: amos <command>", Programs.Amos());
            Assert.Contains("unlock_all_workstations", Programs.Amos("--help"));
            Assert.StartsWith("Usage: amos dbbackup -f", Programs.Amos("dbbackup", "--help"));
            Assert.StartsWith("Aufruf: amos dbbackup -f", Programs.Amos("dbbackup", "--help", "--lang", "de"));
        }

        [Fact]
        public void ArgumentChecks()
        {
            Assert.StartsWith("Usage: amos dbbackup -f", Programs.Amos("dbbackup"));
            Assert.StartsWith("-w is missing", Programs.Amos("automatedbackup", "-w", "Xy"));
            Assert.StartsWith("-s is missing", Programs.Amos("automatedbackup", "-w", "Mo", "-x", "7", "-s", "25"));
            Assert.StartsWith("-n must be", Programs.Amos("install_document_update", "-n", "12345"));
            Assert.Equal("", Programs.Amos("dbbackup", "-f"));
            Assert.Equal("", Programs.Amos("status", "--lang"));
        }

        [Fact]
        public void VersionAndMissingSettings()
        {
            Assert.Equal("1.0.0", Programs.Amos("version").Trim());
            Assert.StartsWith("Server configuration file not found", Programs.AmosWithConfig("/nonexistent/AMOServer.config", "version"));
        }
    }
}

/*
 * Runs amos end to end on two commands and checks its output, the database and the service status.
 * The unlock test creates a database with three workstations, two of them locked, and runs the
 * unlock twice. A wrong password must leave the rows and the service as they were; the right one
 * must unlock both rows between a stop and a start of the service. The licence test starts the web
 * server program of stubs/ and checks that setlicense reports both a refused key and an
 * unreachable server. Each test ends in a finally block that stops the service or kills the
 * server.
 */
using System.Diagnostics;
using AMOfficeDBConnector;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// amos unlock_all_workstations --password (on a pseudo-terminal, as util-linux's script gives
    /// it) and amos setlicense against the licence server's stand-in of stubs/.
    /// </summary>
    public class UnlockAndLicenseTests
    {
        /// <summary>
        /// Runs unlock_all_workstations --password on a pseudo-terminal and types the password
        /// once amos asks for it.
        /// </summary>
        static string UnlockWithPassword(string config, string password)
        {
            // Whatever else Programs.StartInfo sets is kept, but the file name and arguments are
            // replaced. script then runs dotnet amos.dll on a pseudo-terminal: -q keeps script
            // quiet, -c gives the command, and the typescript goes to /dev/null.
            ProcessStartInfo psi = Programs.StartInfo(Programs.AmosDir, "amos.dll", config);
            psi.FileName = "script";
            psi.ArgumentList.Clear();
            psi.ArgumentList.Add("-qc");
            psi.ArgumentList.Add("dotnet amos.dll unlock_all_workstations --password");
            psi.ArgumentList.Add("/dev/null");
            // StandardOutput is read below, so the start info from Programs must already redirect
            // it; only input is added here.
            psi.RedirectStandardInput = true;
            using Process p = Process.Start(psi);
            string output = "";
            string line;
            // Stops after the line that completes the prompt, or at end of output if amos exits
            // without asking.
            while (!output.Contains("system password:") && (line = p.StandardOutput.ReadLine()) != null)
            {
                output += line + "\n";
            }
            // A terminal's Enter key sends a carriage return, and the pseudo-terminal passes it on
            // as the end of the line.
            p.StandardInput.Write(password + "\r");
            p.StandardInput.Flush();
            // ReadToEnd returns once amos and script close the output, so the result lines are all
            // collected before WaitForExit.
            output += p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        [Fact]
        public void UnlockAllWorkstationsNeedsTheSystemPassword()
        {
            string config = Programs.Config(("DBName", "amoffice_t5u"), ("ServerDirectory", Programs.ServerDir), ("Port", "50535"), ("SystemPassword", "s3cret"));
            DatabaseConnector db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_t5u" };
            try
            {
                Assert.Contains("Creating tables", Programs.AmosWithConfig(config, "dbcreate", "--force"));
                // PC-1 and PC-3 are locked, which is what the count of 2 and the message "2
                // workstations unlocked: PC-1, PC-3" below expect.
                db.Exec("INSERT INTO workstation (name, is_locked) VALUES (@a, true), (@b, false), (@c, true)", "PC-1", "PC-2", "PC-3");

                // The password lacks its last character; it must be refused before anything is
                // stopped.
                string wrong = UnlockWithPassword(config, "s3cre");
                Assert.Contains("Wrong system password.", wrong);
                Assert.DoesNotContain("Stopping", wrong);
                Assert.Equal(2, db.GetRowsAsStringList("SELECT name FROM workstation WHERE is_locked").Count);
                Assert.Contains("AMOffice service: active", Programs.AmosWithConfig(config, "status"));

                string right = UnlockWithPassword(config, "s3cret");
                Assert.Contains("2 workstations unlocked: PC-1, PC-3", right);
                Assert.True(right.IndexOf("Stopping the AMOffice service") < right.IndexOf("Starting the AMOffice service"));
                // Splitting on "Success." gives one more piece than there are matches, so this
                // asserts exactly three occurrences.
                Assert.Equal(3, right.Split("Success.").Length - 1);
                Assert.Empty(db.GetRowsAsStringList("SELECT name FROM workstation WHERE is_locked"));
                Assert.Contains("AMOffice service: active", Programs.AmosWithConfig(config, "status"));
            }
            finally
            {
                // Stops the service that dbcreate left running, even when an assertion fails.
                Programs.AmosWithConfig(config, "stop");
            }
        }

        [Fact]
        public void SetLicenseIsRefusedByTheLicenceServer()
        {
            using Process server = Process.Start(new ProcessStartInfo(Path.Combine(Programs.Root, "stubs/webserver")) { RedirectStandardOutput = true });
            try
            {
                // The server's first output line ends with its URL, taken as the last
                // space-separated word.
                string url = server.StandardOutput.ReadLine().Split(' ').Last();
                string licenseFile = Path.GetTempFileName();
                File.WriteAllText(licenseFile, "licence data");
                string config = Programs.Config(("WebserviceUrl", url), ("CustomerNo", "4711"));
                string output = Programs.AmosWithConfig(config, "setlicense", "-l", "OLD-1", "-n", "NEW-2", "-c", licenseFile, "-i", "p1");
                Assert.Contains("Error: The licence server refused the licence key NEW-2 for customer 4711.", output);
                Assert.DoesNotContain("License key changed", output);

                // Nothing listens on port 1 of the loopback address, so the connection is refused.
                string noServer = Programs.Config(("WebserviceUrl", "http://127.0.0.1:1"));
                Assert.Contains("Error: Connection refused", Programs.AmosWithConfig(noServer, "setlicense", "-l", "OLD-1", "-n", "NEW-2"));
            }
            finally
            {
                server.Kill();
            }
        }
    }
}

using System.Diagnostics;
using System.Net.Sockets;
using AMOfficeDBConnector;
using Grpc.Core;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// Runs the built programs the way their users run them, with a settings file of the test's own.
    /// </summary>
    public static class Programs
    {
        public static readonly string Root = FindRoot();
        static readonly string Configuration = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
        public static readonly string AmosDir = Path.Combine(Root, "003_part/bin", Configuration, "net10.0");
        public static readonly string ServerDir = Path.Combine(Root, "001_VallaVo/bin", Configuration, "net10.0");

        static string FindRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "AMOffice.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        /// <summary>
        /// A copy of the shipped settings file with the given keys changed.
        /// </summary>
        public static string Config(params (string Key, string Value)[] settings)
        {
            string text = File.ReadAllText(Path.Combine(Root, "002_Fennotix/AMOServer.config"));
            foreach (var (key, value) in settings)
            {
                text = System.Text.RegularExpressions.Regex.Replace(text, $"key=\"{key}\" value=\"[^\"]*\"", $"key=\"{key}\" value=\"{value}\"");
            }
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// A server directory of the test's own, hard links to the built files without the logs, so
        /// that the log the test reads is written by its servers alone: servers that share a log
        /// file overwrite each other's lines.
        /// </summary>
        public static string ServerCopy(string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "server-" + name);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Process.Start("cp", ["-al", ServerDir, dir]).WaitForExit();
            if (Directory.Exists(Path.Combine(dir, "logs")))
            {
                Directory.Delete(Path.Combine(dir, "logs"), true);
            }
            return dir;
        }

        /// <summary>
        /// The lines of a server's log, none before the server has written one.
        /// </summary>
        public static string[] LogLines(string log)
        {
            return File.Exists(log) ? File.ReadAllLines(log) : [];
        }

        /// <summary>
        /// Waits up to 30 seconds until a line after the first lines (before) of the log ends with
        /// the text, and asserts that one does.
        /// </summary>
        public static void WaitForLog(string log, int before, string text)
        {
            for (int i = 0; i < 300 && !LogLines(log).Skip(before).Any(l => l.EndsWith(text)); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(LogLines(log).Skip(before), l => l.EndsWith(text));
        }

        /// <summary>
        /// Waits up to a minute until a program listens on the local TCP port.
        /// </summary>
        public static bool WaitForPort(int port)
        {
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    using TcpClient tcp = new TcpClient("127.0.0.1", port);
                    return true;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the server with the settings file and, once it listens on its gRPC port (waiting
        /// up to a minute), opens a channel to it; a server that does not listen is killed.
        /// </summary>
        public static Process StartServer(string config, int port, out Channel channel)
        {
            Process server = Process.Start(StartInfo(ServerDir, "VallaVo.dll", config));
            if (!WaitForPort(port))
            {
                server.Kill();
                throw new TimeoutException("The server does not listen on port " + port + ".");
            }
            channel = new Channel("127.0.0.1", port, ChannelCredentials.Insecure);
            return server;
        }

        /// <summary>
        /// Closes the channel and stops the server as systemd does, with SIGTERM, waiting up to ten
        /// seconds for it to end.
        /// </summary>
        public static void StopServer(Process server, Channel channel)
        {
            channel.ShutdownAsync().Wait();
            Process.Start("kill", ["-TERM", server.Id.ToString()]).WaitForExit();
            server.WaitForExit(10000);
        }

        /// <summary>
        /// Starts the stand-in of stubs/ with the arguments and returns once it says it listens.
        /// </summary>
        public static Process StartStub(string name, params string[] args)
        {
            Process stub = Process.Start(new ProcessStartInfo(Path.Combine(Root, "stubs", name), args) { RedirectStandardOutput = true });
            stub.StandardOutput.ReadLine();
            return stub;
        }

        /// <summary>
        /// Points the library's database session (DBSession) at the database on this machine.
        /// </summary>
        public static void OpenSession(string dbName)
        {
            DBSession.InitDatabaseHelper("localhost");
            DBSession.InitDatabaseConnector(DBSession.DatabaseHelper, false);
            DBSession.DatabaseConnector.Database = dbName;
        }

        public static ProcessStartInfo StartInfo(string dir, string dll, string config, params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
            psi.ArgumentList.Add(Path.Combine(dir, dll));
            foreach (string arg in args)
            {
                psi.ArgumentList.Add(arg);
            }
            psi.Environment["AMOFFICE_CONFIG"] = config;
            psi.Environment["PATH"] = Path.Combine(Root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
            return psi;
        }

        /// <summary>
        /// Runs amos to its end and returns what it printed.
        /// </summary>
        public static string AmosWithConfig(string config, params string[] args)
        {
            using Process p = Process.Start(StartInfo(AmosDir, "amos.dll", config, args));
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        public static string Amos(params string[] args)
        {
            return AmosWithConfig(Config(), args);
        }
    }
}

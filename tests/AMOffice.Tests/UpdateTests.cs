using System.Diagnostics;
using System.Net.Sockets;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// Updates, document updates, manuals, patches, packages, messages and statistics: the server
    /// started by its Program talks to the vendor web server's stand-in of stubs/ on files placed
    /// in the stand-in's folder, and is called with a real client.
    /// </summary>
    public class UpdateTests
    {
        /// <summary>
        /// The stand-in on the port, serving a new folder, and the server (gRPC on port + 10)
        /// whose settings point at it.
        /// </summary>
        sealed class Setup : IDisposable
        {
            public readonly string Files = Directory.CreateTempSubdirectory("ws14").FullName;
            public readonly string Downloads = Path.Combine(Directory.CreateTempSubdirectory("dl14").FullName, "downloads");
            public readonly string ConfigFile;
            public AMOgRPCService.AMOgRPCServiceClient Client;
            Process _Webserver, _Server;
            Channel _Channel;

            public Setup(int webPort, params (string, string)[] settings)
            {
                _Webserver = Process.Start(new ProcessStartInfo(Path.Combine(Programs.Root, "stubs/webserver"), [webPort.ToString(), Files]) { RedirectStandardOutput = true, RedirectStandardError = true });
                _Webserver.StandardOutput.ReadLine();
                ConfigFile = Programs.Config([("Port", (webPort - 10).ToString()), ("WebserviceUrl", "http://127.0.0.1:" + webPort), ("DownloadDirectory", Downloads), ("CustomerNo", "4711"), .. settings]);
            }

            public void Place(string file, string text = "data")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Files, file)));
                File.WriteAllText(Path.Combine(Files, file), text);
            }

            public void StartServer(int port)
            {
                _Server = Process.Start(Programs.StartInfo(Programs.ServerDir, "VallaVo.dll", ConfigFile));
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        using TcpClient tcp = new TcpClient("127.0.0.1", port);
                        break;
                    }
                    catch (SocketException)
                    {
                        Thread.Sleep(100);
                    }
                }
                _Channel = new Channel("127.0.0.1", port, ChannelCredentials.Insecure);
                Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
            }

            public void StopWebserver()
            {
                _Webserver.Kill();
                _Webserver.WaitForExit();
            }

            public void Dispose()
            {
                _Channel?.ShutdownAsync().Wait();
                if (_Server != null)
                {
                    Process.Start("kill", ["-TERM", _Server.Id.ToString()]).WaitForExit();
                    _Server.WaitForExit(10000);
                }
                if (!_Webserver.HasExited)
                {
                    StopWebserver();
                }
            }
        }

        static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (int i = 0; i < seconds * 10 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void UpdatesManualsAndPatchesAreReportedAndDownloaded()
        {
            using Setup setup = new Setup(51420, ("UpdateIntervalInMinutes", "1"));
            string manual = System.Guid.NewGuid().ToString();
            setup.Place("updates/2.0.0/AMOffice-2.0.0.zip", "update 2");
            setup.Place("updates/1.5.0/AMOffice-1.5.0.zip");
            setup.Place("manuals/" + manual + "/Engine manual.pdf", "manual");
            setup.Place("patches/1.0.0/patch-1.zip", "patch for 1.0.0");
            setup.Place("documentupdates/3.xml", "<BaseData />");
            setup.StartServer(51410);
            var client = setup.Client;

            NewUpdatesAvailableResponse news = client.NewUpdatesAvailable(new Empty());
            Assert.True(news.Available);
            Assert.Equal("2.0.0", news.Version);
            Assert.Equal("2.0.0", client.GetLatestProgramVersion(new Empty()).Version);
            client.DownloadUpdates(new DownloadUpdatesRequest { Version = "2.0.0" });
            Assert.Equal("update 2", File.ReadAllText(Path.Combine(setup.Downloads, "updates/2.0.0/AMOffice-2.0.0.zip")));
            Assert.False(Directory.Exists(Path.Combine(setup.Downloads, "updates/1.5.0")));
            RpcException missing = Assert.Throws<RpcException>(() => client.DownloadUpdates(new DownloadUpdatesRequest { Version = "2.1.0" }));
            Assert.Equal(StatusCode.NotFound, missing.StatusCode);
            Assert.Equal("There is no update 2.1.0 on the web server.", missing.Status.Detail);
            Assert.True(client.RemoveDownloadedUpdateVersion(new RemoveDownloadedUpdateVersionRequest { Version = "2.0.0" }).Success);
            Assert.False(Directory.Exists(Path.Combine(setup.Downloads, "updates/2.0.0")));
            Assert.False(client.RemoveDownloadedUpdateVersion(new RemoveDownloadedUpdateVersionRequest { Version = "2.0.0" }).Success);

            MaintenanceManual listed = Assert.Single(client.RetrieveAvailableMaintenanceManuals(new Empty()).Manuals);
            Assert.Equal((manual, "Engine manual.pdf"), (listed.Guid, listed.Name));
            client.DownloadMaintenanceManualByGuid(new DownloadMaintenanceManualByGuidRequest { Guid = manual.ToUpper() });
            Assert.Equal("manual", File.ReadAllText(Path.Combine(setup.Downloads, "manuals", manual, "Engine manual.pdf")));
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.DownloadMaintenanceManualByGuid(new DownloadMaintenanceManualByGuidRequest { Guid = System.Guid.NewGuid().ToString() })).StatusCode);

            Assert.True(client.ExistsPatchOnServer(new Empty()).Exists);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.DownloadPatch(new DownloadPatchRequest())).StatusCode);
            client.RetrievePatch(new Empty());
            DownloadPatchResponse patch = client.DownloadPatch(new DownloadPatchRequest { Version = "1.0.0" });
            Assert.Equal(("patch-1.zip", "patch for 1.0.0"), (patch.FileName, patch.Content.ToStringUtf8()));

            // The first update run, started with the server, downloads the document updates; the
            // next one follows the configured interval (a minute).
            Assert.True(WaitFor(() => client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates.Count == 1, 10));
            setup.Place("documentupdates/12.xml", "<BaseData />");
            Assert.Single(client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates);
            Assert.True(WaitFor(() => client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates.Count == 2, 80));
            Assert.Equal(["3", "12"], client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates);
        }

        [Fact]
        public void PackagesMessagesStatisticsAndVersionsGoThroughTheWebServer()
        {
            using Setup setup = new Setup(51421);
            setup.Place("packages/Base");
            setup.Place("packages/ERP");
            setup.Place("packages/Logbook");
            setup.Place("customers/4711.txt", "ERP\nLogbook\nOld package\n");
            setup.Place("app/1.2.0/timetracking.apk");
            setup.Place("app/1.10.0/timetracking.apk");
            setup.Place("dbserver/17.2/readme.txt");
            setup.StartServer(51411);
            var client = setup.Client;

            Assert.Equal(["Base", "ERP", "Logbook"], client.RetrieveAvailablePackageList(new Empty()).Packages);
            Assert.Equal(["ERP", "Logbook"], client.GetMyPackageList(new Empty()).Packages);
            TimeTrackingAppResponse app = client.CheckForNewTimetrackingAppVersion(new CheckForNewTimetrackingAppVersionRequest { Version = "1.9.3" });
            Assert.Equal((true, "1.10.0"), (app.NewVersionAvailable, app.Version));
            Assert.False(client.CheckForNewTimetrackingAppVersion(new CheckForNewTimetrackingAppVersionRequest { Version = "1.10.0" }).NewVersionAvailable);
            Assert.True(client.IsDatabaseServerUpgradeAvailable(new IsDatabaseServerUpgradeAvailableRequest { Version = "16.4" }).Available);
            Assert.False(client.IsDatabaseServerUpgradeAvailable(new IsDatabaseServerUpgradeAvailableRequest { Version = "17.2" }).Available);
            // No update and no patch on the web server.
            Assert.False(client.NewUpdatesAvailable(new Empty()).Available);
            Assert.False(client.ExistsPatchOnServer(new Empty()).Exists);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.RetrievePatch(new Empty())).StatusCode);

            client.SendMessage2Webserver(new SendMessage2WebserverRequest { Subject = "Question", Message = "How do I\nupdate?" });
            Assert.Equal("Customer: 4711\nSubject: Question\n\nHow do I\nupdate?\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/message-1.txt")));
            Assert.True(client.SetAmoStatistics(new AmoStatisticsRequest { Statistics = "users=3" }).Success);
            Assert.True(client.SetAmoStatistics(new AmoStatisticsRequest { CustomerNo = "815", Statistics = "users=1" }).Success);
            Assert.Equal("Customer: 4711\n\nusers=3\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/statistics-1.txt")));
            Assert.Equal("Customer: 815\n\nusers=1\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/statistics-2.txt")));

            setup.StopWebserver();
            Assert.False(client.SetAmoStatistics(new AmoStatisticsRequest { Statistics = "users=3" }).Success);
            Assert.Equal(StatusCode.Unavailable, Assert.Throws<RpcException>(() => client.SendMessage2Webserver(new SendMessage2WebserverRequest { Subject = "x" })).StatusCode);
        }
    }
}

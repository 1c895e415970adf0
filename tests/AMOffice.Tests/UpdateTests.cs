/*
 * Tests the server's update functions through a real gRPC client against the web server program of
 * stubs/. Setup starts that web server on a fresh temporary folder and writes a config pointing
 * the server at it. Tests Place files in the folder before StartServer, then call the RPCs and
 * check the files in Downloads or the inbox files written back into the folder. WaitFor polls for
 * the work the server does in the background, such as its update runs. DocumentUpdateTests reuses
 * Setup and then works through amos commands: it installs the downloaded document updates and
 * imports base data, checking the results with SQL or through the session.
 */
using System.Diagnostics;
using Google.Protobuf.WellKnownTypes;
using AMOfficeDBConnector;
using Fennotix.AMOffice.Base.Document;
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
        internal sealed class Setup : IDisposable
        {
            /// <summary>
            /// A fresh folder per Setup, so tests running at the same time never see each other's
            /// files.
            /// </summary>
            public readonly string Files = Directory.CreateTempSubdirectory("ws14").FullName;
            /// <summary>
            /// Downloads itself is not created here. Tests check whether subfolders of it exist,
            /// and Dispose deletes its parent.
            /// </summary>
            public readonly string Downloads = Path.Combine(Directory.CreateTempSubdirectory("dl14").FullName, "downloads");
            public readonly string ConfigFile;
            public AMOgRPCService.AMOgRPCServiceClient Client;
            /// <summary>
            /// _Server stays null until StartServer is called, which Dispose relies on.
            /// </summary>
            Process _Webserver, _Server;
            Channel _Channel;

            public Setup(int webPort, params (string, string)[] settings)
            {
                _Webserver = Programs.StartStub("webserver", webPort.ToString(), Files);
                // With webPort 51420 the config gets Port 51410, the port the tests also pass to
                // StartServer. The caller's settings come last, e.g. UpdateIntervalInMinutes or
                // DBName.
                ConfigFile = Programs.Config([("Port", (webPort - 10).ToString()), ("WebserviceUrl", "http://127.0.0.1:" + webPort), ("DownloadDirectory", Downloads), ("CustomerNo", "4711"), .. settings]);
            }

            public void Place(string file, string text = "data")
            {
                // Creates the subfolders of a relative path first;
                // "updates/2.0.0/AMOffice-2.0.0.zip" creates updates/2.0.0 under Files.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Files, file)));
                File.WriteAllText(Path.Combine(Files, file), text);
            }

            public void StartServer(int port)
            {
                // Must follow the Place calls whose files the server's first update run is
                // expected to find.
                _Server = Programs.StartServer(ConfigFile, port, out _Channel);
                Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
            }

            public void StopWebserver()
            {
                _Webserver.Kill();
                // Waiting for the exit means later calls certainly find no web server, and it lets
                // Dispose see HasExited and skip a second kill.
                _Webserver.WaitForExit();
            }

            public void Dispose()
            {
                if (_Server != null)
                {
                    Programs.StopServer(_Server, _Channel);
                }
                if (!_Webserver.HasExited)
                {
                    StopWebserver();
                }
                Directory.Delete(Files, true);
                // The parent of Downloads is deleted, since Downloads itself may never have been
                // created.
                Directory.Delete(Path.GetDirectoryName(Downloads), true);
            }
        }

        /// <summary>
        /// Checks up to seconds × 10 times, 100 ms apart (10 seconds gives at most 100 waits), then
        /// returns one final check so that a late success still counts.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int seconds)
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
            // A random guid as the folder name; the server reports the manual by this guid and the
            // file name.
            string manual = System.Guid.NewGuid().ToString();
            setup.Place("updates/2.0.0/AMOffice-2.0.0.zip", "update 2");
            // Of the two versions only 2.0.0, the higher one, is reported and downloaded.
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
            // The folder is already gone, so a second removal reports failure.
            Assert.False(client.RemoveDownloadedUpdateVersion(new RemoveDownloadedUpdateVersionRequest { Version = "2.0.0" }).Success);

            MaintenanceManual listed = Assert.Single(client.RetrieveAvailableMaintenanceManuals(new Empty()).Manuals);
            Assert.Equal((manual, "Engine manual.pdf"), (listed.Guid, listed.Name));
            // The guid is sent in upper case, yet the manual lands in the lower-case folder, so
            // the guid is matched without regard to case.
            client.DownloadMaintenanceManualByGuid(new DownloadMaintenanceManualByGuidRequest { Guid = manual.ToUpper() });
            Assert.Equal("manual", File.ReadAllText(Path.Combine(setup.Downloads, "manuals", manual, "Engine manual.pdf")));
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.DownloadMaintenanceManualByGuid(new DownloadMaintenanceManualByGuidRequest { Guid = System.Guid.NewGuid().ToString() })).StatusCode);

            Assert.True(client.ExistsPatchOnServer(new Empty()).Exists);
            // Without a version, and before RetrievePatch, no patch can be returned.
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.DownloadPatch(new DownloadPatchRequest())).StatusCode);
            client.RetrievePatch(new Empty());
            DownloadPatchResponse patch = client.DownloadPatch(new DownloadPatchRequest { Version = "1.0.0" });
            Assert.Equal(("patch-1.zip", "patch for 1.0.0"), (patch.FileName, patch.Content.ToStringUtf8()));

            // The first update run, started with the server, downloads the document updates; the
            // next one follows the configured interval (a minute).
            Assert.True(WaitFor(() => client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates.Count == 1, 10));
            // Placed after the first run. It must not show up at once, only after the one-minute
            // interval, hence the 80-second wait.
            setup.Place("documentupdates/12.xml", "<BaseData />");
            Assert.Single(client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates);
            Assert.True(WaitFor(() => client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates.Count == 2, 80));
            // The order is numeric: as strings, "12" would sort before "3".
            Assert.Equal(["3", "12"], client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates);
        }

        [Fact]
        public void PackagesMessagesStatisticsAndVersionsGoThroughTheWebServer()
        {
            using Setup setup = new Setup(51421);
            setup.Place("packages/Base");
            setup.Place("packages/ERP");
            setup.Place("packages/Logbook");
            // "Old package" has no file under packages/, so GetMyPackageList returns only ERP and
            // Logbook.
            setup.Place("customers/4711.txt", "ERP\nLogbook\nOld package\n");
            setup.Place("app/1.2.0/timetracking.apk");
            // 1.10.0 is newer than 1.9.3 because 10 > 9, although "1.10.0" sorts before "1.9.3" as
            // a string.
            setup.Place("app/1.10.0/timetracking.apk");
            setup.Place("dbserver/17.2/readme.txt");
            setup.StartServer(51411);
            var client = setup.Client;

            Assert.Equal(["Base", "ERP", "Logbook"], client.RetrieveAvailablePackageList(new Empty()).Packages);
            Assert.Equal(["ERP", "Logbook"], client.GetMyPackageList(new Empty()).Packages);
            TimeTrackingAppResponse app = client.CheckForNewTimetrackingAppVersion(new CheckForNewTimetrackingAppVersionRequest { Version = "1.9.3" });
            Assert.Equal((true, "1.10.0"), (app.NewVersionAvailable, app.Version));
            Assert.False(client.CheckForNewTimetrackingAppVersion(new CheckForNewTimetrackingAppVersionRequest { Version = "1.10.0" }).NewVersionAvailable);
            // 16.4 is older than the 17.2 folder, so an upgrade is available; for 17.2 itself it
            // is not.
            Assert.True(client.IsDatabaseServerUpgradeAvailable(new IsDatabaseServerUpgradeAvailableRequest { Version = "16.4" }).Available);
            Assert.False(client.IsDatabaseServerUpgradeAvailable(new IsDatabaseServerUpgradeAvailableRequest { Version = "17.2" }).Available);
            // No update and no patch on the web server.
            Assert.False(client.NewUpdatesAvailable(new Empty()).Available);
            Assert.False(client.ExistsPatchOnServer(new Empty()).Exists);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.RetrievePatch(new Empty())).StatusCode);

            client.SendMessage2Webserver(new SendMessage2WebserverRequest { Subject = "Question", Message = "How do I\nupdate?" });
            // The customer number comes from the config, and the message keeps its line break.
            Assert.Equal("Customer: 4711\nSubject: Question\n\nHow do I\nupdate?\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/message-1.txt")));
            Assert.True(client.SetAmoStatistics(new AmoStatisticsRequest { Statistics = "users=3" }).Success);
            // A CustomerNo in the request overrides the config's 4711; the statistics files are
            // numbered in arrival order.
            Assert.True(client.SetAmoStatistics(new AmoStatisticsRequest { CustomerNo = "815", Statistics = "users=1" }).Success);
            Assert.Equal("Customer: 4711\n\nusers=3\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/statistics-1.txt")));
            Assert.Equal("Customer: 815\n\nusers=1\n", File.ReadAllText(Path.Combine(setup.Files, "inbox/statistics-2.txt")));

            setup.StopWebserver();
            // With the web server gone, SetAmoStatistics reports false, while
            // SendMessage2Webserver fails with Unavailable.
            Assert.False(client.SetAmoStatistics(new AmoStatisticsRequest { Statistics = "users=3" }).Success);
            Assert.Equal(StatusCode.Unavailable, Assert.Throws<RpcException>(() => client.SendMessage2Webserver(new SendMessage2WebserverRequest { Subject = "x" })).StatusCode);
        }
    }

    /// <summary>
    /// The document updates the server downloaded, installed by amos, and base data imported by
    /// amos. The session's database connection is set here, so the class shares the collection of
    /// the other tests that set it.
    /// </summary>
    [Collection("Session")]
    public class DocumentUpdateTests
    {
        /// <summary>
        /// Its CustomerNo matches the config of both tests. Both documents carry a guid, and the
        /// first one's attributes are compared after loading below.
        /// </summary>
        const string AirworthinessDirectives = """
            <BaseData CustomerNo="4711" Description="Airworthiness directives 2026">
              <Document Guid="2f1c8a52-3b7e-4c1e-9a55-7d0c6a1e0001" DocumentTypeId="1" Description1="EASA AD 2026-0001" IssueDate="2026-01-15" Subject="Fuel pump" ATANo="283000" PlannedTime="1.5" Language="2" />
              <Document Guid="2f1c8a52-3b7e-4c1e-9a55-7d0c6a1e0002" DocumentTypeId="1" Description1="EASA AD 2026-0002" Subject="Elevator trim" IsAlwaysValid="true" />
            </BaseData>
            """;

        [Fact]
        public void AmosListsAndInstallsTheDownloadedDocumentUpdates()
        {
            using UpdateTests.Setup setup = new UpdateTests.Setup(51422, ("DBName", "amoffice_i14"), ("ServerDirectory", Programs.ServerDir));
            setup.Place("documentupdates/7.xml", AirworthinessDirectives);
            setup.Place("documentupdates/8.xml", "<BaseData Description=\"Service bulletins\"><Document Description1=\"XYZ SB 12\" /></BaseData>");
            try
            {
                Assert.Contains("Creating tables", Programs.AmosWithConfig(setup.ConfigFile, "dbcreate", "--force"));
                // dbcreate leaves the service running on the config's port (51422 − 10 = 51412),
                // which the server started next needs.
                Programs.AmosWithConfig(setup.ConfigFile, "stop");
                setup.StartServer(51412);
                Assert.True(UpdateTests.WaitFor(() => setup.Client.RetrieveInstalledDocumentUpdates(new Empty()).DocumentUpdates.Count == 2, 10));

                string list = Programs.AmosWithConfig(setup.ConfigFile, "list_document_updates");
                // Each line holds the number, a tab, the description and the document count;
                // update 8 has one document.
                Assert.Contains("7\tAirworthiness directives 2026 (2 documents)\n8\tService bulletins (1 documents)", list);
                Assert.Contains("Document update 7: 2 documents imported", Programs.AmosWithConfig(setup.ConfigFile, "install_document_update", "-n", "7"));
                // Installed again, the documents with a guid are updated, not doubled.
                Programs.AmosWithConfig(setup.ConfigFile, "install_document_update", "-n", "7");
                Assert.Contains("Error: There is no document update 9.", Programs.AmosWithConfig(setup.ConfigFile, "install_document_update", "-n", "9"));

                Programs.OpenSession("amoffice_i14");
                // Two rows after installing update 7 twice, so documents with a known guid are
                // updated in place.
                Assert.Equal(2, DBSession.DatabaseConnector.GetInt("SELECT COUNT(*) FROM document"));
                Document document = new Document { RetrieveBaseDataOnly = true };
                document.Load(System.Guid.Parse("2f1c8a52-3b7e-4c1e-9a55-7d0c6a1e0001"));
                Assert.True(document.IsLoaded());
                // Each value is the corresponding attribute of the first document in the XML.
                Assert.Equal(("EASA AD 2026-0001", "Fuel pump", new DateTime(2026, 1, 15), 1.5f, 2), (document.Description1, document.Subject, document.IssueDate.Value, document.PlannedTime, document.Language));
                Assert.False(document.IsPrivateDocument);
            }
            finally
            {
                Programs.AmosWithConfig(setup.ConfigFile, "stop");
            }
        }

        [Fact]
        public void BaseDataImportWritesTheDocumentsOfTheCustomer()
        {
            // A database and port of its own, apart from the other tests.
            string config = Programs.Config(("DBName", "amoffice_i14a"), ("ServerDirectory", Programs.ServerDir), ("Port", "51413"), ("CustomerNo", "4711"));
            DatabaseConnector db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_i14a" };
            string file = Path.GetTempFileName(), other = Path.GetTempFileName();
            try
            {
                Assert.Contains("Creating tables", Programs.AmosWithConfig(config, "dbcreate", "--force"));
                File.WriteAllText(file, AirworthinessDirectives);
                Assert.Contains("2 documents imported", Programs.AmosWithConfig(config, "basedataimport", "-f", file));
                // The first document gets a new guid and becomes a new row, while the second keeps
                // its guid and is renamed in place. Ordered by id, that gives the original first,
                // the renamed second and the new copy.
                File.WriteAllText(file, AirworthinessDirectives.Replace("EASA AD 2026-0002", "EASA AD 2026-0002A").Replace("0001\" DocumentTypeId", "0003\" DocumentTypeId"));
                Assert.Contains("Success.", Programs.AmosWithConfig(config, "basedataimport", "-f", file));
                Assert.Equal(["EASA AD 2026-0001", "EASA AD 2026-0002A", "EASA AD 2026-0001"], db.GetRowsAsStringList("SELECT description1 FROM document ORDER BY id").Select(r => r[0]));

                File.WriteAllText(other, "<BaseData CustomerNo=\"815\"><Document Description1=\"Other\" /></BaseData>");
                // A file for another customer is refused and adds nothing; the count stays 3.
                Assert.Contains("Fehler: The base data of " + other + " are for customer 815, not for 4711.", Programs.AmosWithConfig(config, "basedataimport", "-f", other));
                Assert.Equal(3, db.GetInt("SELECT COUNT(*) FROM document"));
            }
            finally
            {
                // Stops the service that dbcreate started.
                Programs.AmosWithConfig(config, "stop");
            }
        }
    }
}

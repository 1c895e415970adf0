/*
 * Starts the server process with a generated configuration and drives it through a real gRPC
 * client. The server talks either to a web server stub that serves a logbook folder or to an SMTP
 * stub that writes each received mail into a folder. WithServer owns the lifetime of a run: it
 * starts the server, runs the test's job, then shuts the channel, kills the server and kills the
 * stub passed in, so a test must start its stub before calling it. LogbookFolder builds what the
 * web stub reads: a customers list and one JSON file per aircraft id. The database test stores an
 * aircraft, fetches its logbook data through the server, saves it and checks the reloaded times
 * and revision.
 */
using System.Diagnostics;
using AMOfficeDBConnector;
using Fennotix.AMOffice.Base.Aircraft;
using OperationTime = Fennotix.AMOffice.Base.OpTime.OperationTime;
using Fennotix.Base.Iam;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// The online logbook of the vendor web server's stand-in and mails through the SMTP
    /// stand-in, called through the started server with a real gRPC client.
    /// </summary>
    public class LogbookMailTests
    {
        /// <summary>
        /// Fixed ports for this class; the database test passes other ports (51511, 51522), so its
        /// server and stub never reuse these.
        /// </summary>
        const int ServerPort = 51510;
        const int WebPort = 51520;
        const int SmtpPort = 51521;

        /// <summary>
        /// Runs the job against the server started with the settings, and stops the server and
        /// the stand-in at the end.
        /// </summary>
        public static void WithServer(Process stub, Action<AMOgRPCService.AMOgRPCServiceClient> job, int serverPort, params (string Key, string Value)[] settings)
        {
            Process server = null;
            Channel channel = null;
            try
            {
                // The port setting is put first, ahead of the caller's settings. If StartServer
                // throws, channel and server stay null, and the null-conditional calls in finally
                // then only clean up the stub.
                server = Programs.StartServer(Programs.Config([("Port", serverPort.ToString()), .. settings]), serverPort, out channel);
                job(new AMOgRPCService.AMOgRPCServiceClient(channel));
            }
            finally
            {
                // The channel is shut before the server is killed, and the server is waited for so
                // its port is free for the next test.
                channel?.ShutdownAsync().Wait();
                server?.Kill();
                server?.WaitForExit();
                // Checked first because two tests kill their stub on purpose before returning.
                if (!stub.HasExited)
                {
                    stub.Kill();
                }
            }
        }

        /// <summary>
        /// A logbook folder: the customers with a logbook and one data file per aircraft.
        /// </summary>
        public static string LogbookFolder(string customers, params (int Id, string Json)[] aircraft)
        {
            // A new temporary directory per call, so files from an earlier test never show up in
            // this one.
            string folder = Directory.CreateTempSubdirectory("i15-web").FullName;
            Directory.CreateDirectory(Path.Combine(folder, "logbook/aircraft"));
            // Written exactly as given, with callers separating customer numbers by \n; the
            // refusal test rewrites this file while the stub is running.
            File.WriteAllText(Path.Combine(folder, "logbook/customers"), customers);
            foreach (var (id, json) in aircraft)
            {
                // The file name is the aircraft id plus .json, e.g. id 12 becomes
                // logbook/aircraft/12.json, which is the OnlineAircraftId the client asks for
                // later.
                File.WriteAllText(Path.Combine(folder, "logbook/aircraft", id + ".json"), json);
            }
            return folder;
        }

        [Fact]
        public void ListsAndFetchesLogbookAircraftAndIssues()
        {
            // Customer 4711 owns aircraft 1 and 12, and 0815 owns 2. Aircraft 1 fills every field,
            // 2 has no OperationTimeLastChange and 12 has almost nothing, so missing fields can be
            // checked.
            string folder = LogbookFolder("0815\n4711\n",
                (1, """{"Registration": "D-EABC", "Model": "C172", "CustomerNo": "4711", "OperationTimeLastChange": "2024-05-02T00:00:00Z", "OperationTimeH": 1234, "OperationTimeM": 30, "Landings": 2100, "ListOfSyncCycles": [{"Value": 12.5}, {"Value": 3}], "ListOfSyncCounters": [{"Value": 7.25}], "Issues": ["Left brake worn", "Radio intermittent"]}"""),
                (2, """{"Registration": "D-KXYZ", "Model": "DG-800", "CustomerNo": "0815", "OperationTimeH": 88, "Landings": 40}"""),
                (12, """{"Registration": "D-MOTO", "Model": "Dimona", "CustomerNo": "4711"}"""));
            WithServer(Programs.StartStub("webserver", WebPort.ToString(), folder), client =>
            {
                Assert.True(client.IsLogbookCustomer(new Empty()).IsLogbookCustomer);
                // Every aircraft in the folder is listed whatever its customer, and the expected
                // order 1, 2, 12 is numeric, not the text order of the file names.
                Assert.Equal(["1 D-EABC", "2 D-KXYZ", "12 D-MOTO"], client.RetrieveAllAircrafts(new RetrieveAllAircraftsRequest()).Aircrafts.Select(a => a.OnlineAircraftId + " " + a.Registration));

                SyncAircraft one = client.RetrieveSingleAircraft(new RetrieveSingleAircraftRequest { OnlineAircraftId = 1 }).Aircraft;
                Assert.Equal(("D-EABC", "C172", 1234, 30, 2100), (one.Registration, one.Model, one.OperationTimeH, one.OperationTimeM, one.Landings));
                // The timestamp is compared as a DateTime; DateTime equality compares ticks and
                // ignores Kind.
                Assert.Equal(new DateTime(2024, 5, 2), one.OperationTimeLastChange.ToDateTime());
                Assert.Equal([12.5f, 3f], one.ListOfSyncCycles.Select(c => c.Value));
                Assert.Equal([7.25f], one.ListOfSyncCounters.Select(c => c.Value));
                // A missing OperationTimeLastChange gives a null Timestamp rather than a default
                // time.
                Assert.Null(client.RetrieveSingleAircraft(new RetrieveSingleAircraftRequest { OnlineAircraftId = 2 }).Aircraft.OperationTimeLastChange);

                Assert.Equal(["Left brake worn", "Radio intermittent"], client.RetrieveIssuesByAicraft(new RetrieveIssuesByAicraftRequest { OnlineAircraftId = 1 }).Issues);
                // An aircraft without an Issues field yields an empty list, not an error.
                Assert.Empty(client.RetrieveIssuesByAicraft(new RetrieveIssuesByAicraftRequest { OnlineAircraftId = 12 }).Issues);

                // Only aircraft whose CustomerNo matches the configured 4711 are returned: 1 and
                // 12, not 2.
                Assert.Equal([1, 12], client.GetAircraftsByCustomer(new Empty()).Aircrafts.Select(a => a.OnlineAircraftId));
                Assert.Equal("Dimona", client.GetAircraftData(new GetAircraftDataRequest { OnlineAircraftId = 12 }).Aircraft.Model);
            }, ServerPort, ("WebserviceUrl", "http://127.0.0.1:" + WebPort), ("CustomerNo", "4711"));
        }

        [Fact]
        public void LogbookRefusalsReachTheClient()
        {
            // Customer 4711 has a logbook, but the only aircraft belongs to 0815.
            string folder = LogbookFolder("4711\n", (2, """{"Registration": "D-KXYZ", "CustomerNo": "0815"}"""));
            Process web = Programs.StartStub("webserver", WebPort.ToString(), folder);
            WithServer(web, client =>
            {
                // Another customer's aircraft is reported as NotFound, the same as an id with no
                // file at all (3 in the next call).
                RpcException other = Assert.Throws<RpcException>(() => client.GetAircraftData(new GetAircraftDataRequest { OnlineAircraftId = 2 }));
                Assert.Equal((StatusCode.NotFound, "No aircraft 2 in the online logbook of customer 4711."), (other.StatusCode, other.Status.Detail));
                Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => client.RetrieveIssuesByAicraft(new RetrieveIssuesByAicraftRequest { OnlineAircraftId = 3 })).StatusCode);

                // The test relies on the stub reading the customers file per request, so dropping
                // 4711 here takes effect at once.
                File.WriteAllText(Path.Combine(folder, "logbook/customers"), "0815\n");
                Assert.False(client.IsLogbookCustomer(new Empty()).IsLogbookCustomer);
                RpcException refused = Assert.Throws<RpcException>(() => client.RetrieveAllAircrafts(new RetrieveAllAircraftsRequest()));
                Assert.Equal((StatusCode.PermissionDenied, "Customer 4711 has no online logbook."), (refused.StatusCode, refused.Status.Detail));

                // With the web stub gone, the call fails with Unavailable instead of returning
                // false; WithServer later finds the stub exited and skips killing it.
                web.Kill();
                web.WaitForExit();
                Assert.Equal(StatusCode.Unavailable, Assert.Throws<RpcException>(() => client.IsLogbookCustomer(new Empty())).StatusCode);
            }, ServerPort, ("WebserviceUrl", "http://127.0.0.1:" + WebPort), ("CustomerNo", "4711"));
        }

        [Fact]
        public void SendsMailThroughTheSmtpServer()
        {
            // The SMTP stub writes each received mail as a numbered text file here, the first
            // being 1.txt.
            string folder = Directory.CreateTempSubdirectory("i15-mail").FullName;
            Process smtp = Programs.StartStub("smtp", SmtpPort.ToString(), folder);
            WithServer(smtp, client =>
            {
                SendEmailResponse sent = client.SendEmail(new SendEmailRequest { To = "anna@example.org", Subject = "Jahresnachprüfung D-EABC", Body = "Die Prüfung ist am 2. Mai fällig.\nGruß" });
                Assert.True(sent.Success, sent.Message);
                string mail = File.ReadAllText(Path.Combine(folder, "1.txt"));
                // The envelope sender comes from the SmtpSender setting, not from the request.
                Assert.Contains("Envelope-From: amoffice@example.org\n", mail);
                Assert.Contains("To: anna@example.org\n", mail);
                Assert.Contains("Subject: Jahresnachprüfung D-EABC\n", mail);
                // Line endings are normalised first since the stored mail may use CRLF; the body
                // must follow the headers after one blank line and keep its own line break and
                // non-ASCII letters.
                Assert.EndsWith("\n\nDie Prüfung ist am 2. Mai fällig.\nGruß", mail.ReplaceLineEndings("\n"));

                // Without To, the failure comes back as Success false with an argument exception
                // message naming parameter to, not as an RpcException.
                SendEmailResponse noRecipient = client.SendEmail(new SendEmailRequest { Subject = "Ohne Empfänger", Body = "x" });
                Assert.False(noRecipient.Success);
                Assert.Contains("(Parameter 'to')", noRecipient.Message);

                smtp.Kill();
                smtp.WaitForExit();
                SendEmailResponse noServer = client.SendEmail(new SendEmailRequest { To = "anna@example.org", Subject = "s", Body = "b" });
                Assert.False(noServer.Success);
                // A refused connection is reported the same way, and Single proves neither failed
                // send left a file.
                Assert.Contains("Connection refused", noServer.Message);
                Assert.Single(Directory.GetFiles(folder));
            }, ServerPort, ("SmtpHost", "127.0.0.1"), ("SmtpPort", SmtpPort.ToString()), ("SmtpSender", "amoffice@example.org"));
        }
    }

    /// <summary>
    /// A stored aircraft takes the times of its logbook aircraft (database amoffice_i15).
    /// </summary>
    [Collection("Session")]
    public class LogbookAircraftTests
    {
        [Fact]
        public void StoredAircraftTakesTheLogbookTimes()
        {
            // dbcreate --force recreates the database named in this configuration before the
            // session opens on it.
            string config = Programs.Config(("DBName", "amoffice_i15"), ("ServerDirectory", "/nonexistent/amoffice"));
            Programs.AmosWithConfig(config, "dbcreate", "--force");
            Programs.OpenSession("amoffice_i15");
            // SetCurrentUser needs a matching row in amo_user, so one admin user is inserted
            // directly with a fresh guid.
            Session.DatabaseConnector.Exec("INSERT INTO amo_user (guid, user_name, is_admin) VALUES (@g, 'chief', true)", Guid.NewGuid());
            Assert.True(Session.SetCurrentUser("chief"));
            // OnlineAircraftId 7 links this stored aircraft to the logbook file written below
            // under the same id.
            Aircraft stored = new Aircraft { Registration = "D-EABC", OnlineAircraftId = 7 };
            stored.OperationTime.Dated = new DateTime(2024, 1, 10);
            stored.OperationTime.Hours = 1200;
            stored.Save();

            string folder = LogbookMailTests.LogbookFolder("4711",
                (7, """{"Registration": "D-EABC", "Model": "C172", "CustomerNo": "4711", "OperationTimeLastChange": "2024-05-02T00:00:00Z", "OperationTimeH": 1234, "OperationTimeM": 30, "Landings": 2100, "ListOfSyncCycles": [{"Value": 12.5}], "ListOfSyncCounters": [{"Value": 0}, {"Value": 7.25}]}"""));
            // This server and stub run on their own ports, apart from the other class's.
            LogbookMailTests.WithServer(Programs.StartStub("webserver", "51522", folder), client =>
            {
                Aircraft aircraft = new Aircraft();
                aircraft.Load(stored.Id);
                // The request uses the id reloaded from the database (7); the reply is kept on the
                // aircraft, and OnlineAircraftModel and OnlineAircraftOperationTime are read from
                // it.
                aircraft.OnlineAircraft = client.GetAircraftData(new GetAircraftDataRequest { OnlineAircraftId = aircraft.OnlineAircraftId }).Aircraft;
                Assert.Equal("C172", aircraft.OnlineAircraftModel);
                Assert.True(aircraft.NewOperationTime);
                OperationTime online = aircraft.OnlineAircraftOperationTime;
                // Times are copied and then the date is set on its own line; the flag set next is
                // expected to mark the revision written by Save.
                aircraft.OperationTime.CopyTimes(online);
                aircraft.OperationTime.Dated = online.Dated;
                aircraft.OpTimeChangeFromOnlineLogbook = true;
                aircraft.Save();
            }, 51511, ("WebserviceUrl", "http://127.0.0.1:51522"), ("CustomerNo", "4711"));

            Aircraft reloaded = new Aircraft();
            reloaded.Load(stored.Id);
            OperationTime times = reloaded.OperationTime;
            // Expected: 1234 h 30 min, 2100 landings, cycle 12.5 and the counters in list order, 0
            // then 7.25, so a zero counter keeps its position.
            Assert.Equal((new DateTime(2024, 5, 2), 1234, 30, 2100, 12.5f, 0f, 7.25f), (times.Dated, times.Hours, times.Minutes, times.Landings, times.Cycles1, times.Counter1, times.Counter2));
            // The test expects the first revision returned to carry the FromOnlineLogbook flag.
            Assert.True(reloaded.GetListOfOpTimeRevision()[0].FromOnlineLogbook);
        }
    }
}

/*
 * Tests login, server manager, workstation, ERP list, user list and licence calls against a
 * service that dbcreate --force brings up on a fresh database. LoginServer is an xUnit class
 * fixture built once for all LoginTests: it starts a web server stub for the licence calls,
 * creates the database, inserts three users, waits for the service port and opens one shared gRPC
 * client. Dispose shuts the channel, stops the service through the stop command and kills the
 * stub. Because every test shares this service and database, tests mostly use their own
 * workstation names and end the sessions they open.
 */
using System.Diagnostics;
using AMOfficeDBConnector;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// The service as amos dbcreate --force starts it (systemctl stand-in) on its new database,
    /// with the licence server's stand-in of stubs/webserver.
    /// </summary>
    public sealed class LoginServer : IDisposable
    {
        public const int Port = 51310;
        /// <summary>
        /// Settings the service reads: the database, the system password checked by
        /// ConnectServerManager, customer 4711 quoted in licence messages, and the web stub's
        /// address.
        /// </summary>
        public readonly string Config = Programs.Config(("DBName", "amoffice_i13"), ("ServerDirectory", Programs.ServerDir), ("Port", Port.ToString()),
            ("SystemPassword", "s3cret"), ("CustomerNo", "4711"), ("WebserviceUrl", "http://127.0.0.1:51320"));
        /// <summary>
        /// A connection of the test's own to the same database, used to seed rows and read them
        /// back without going through the service.
        /// </summary>
        public readonly DatabaseConnector Db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_i13" };
        /// <summary>
        /// Field initialisers run before the constructor body, so this stub is already running when
        /// dbcreate starts the service.
        /// </summary>
        readonly Process _WebServer = Programs.StartStub("webserver", "51320");
        readonly Channel _Channel = new Channel("127.0.0.1", Port, ChannelCredentials.Insecure);
        public readonly AMOgRPCService.AMOgRPCServiceClient Client;

        public LoginServer()
        {
            // The output must mention creating tables; the port is awaited afterwards, so the
            // command is expected to leave the service starting.
            Assert.Contains("Creating tables", Programs.AmosWithConfig(Config, "dbcreate", "--force"));
            // Three users with different flags: the first is admin, AMO and time tracking, the
            // second AMO and warehouse/sales, the third time tracking only. Passwords are stored
            // as given and checked by Login.
            Db.Exec("INSERT INTO amo_user (guid, user_name, first_name, password, is_admin, is_amo_user, is_whsales_user, is_timetracking_user) VALUES "
                + "(gen_random_uuid(), 'anna', 'Anna', 'pw1', true, true, false, true), (gen_random_uuid(), 'ben', 'Ben', 'pw2', false, true, true, false), "
                + "(gen_random_uuid(), 'cleo', 'Cleo', 'pw3', false, false, false, true)");
            // The client is created only once the port accepts, so the first test call does not
            // race the start-up.
            Programs.WaitForPort(Port);
            Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
        }

        public void Dispose()
        {
            _Channel.ShutdownAsync().Wait();
            // Stopped through the command rather than killed, since no process handle for the
            // service is held here.
            Programs.AmosWithConfig(Config, "stop");
            _WebServer.Kill();
        }
    }

    /// <summary>
    /// IClassFixture hands every test the same LoginServer, while xUnit makes a new LoginTests
    /// instance per test.
    /// </summary>
    public class LoginTests : IClassFixture<LoginServer>
    {
        readonly LoginServer _Server;
        readonly AMOgRPCService.AMOgRPCServiceClient _Client;

        public LoginTests(LoginServer server)
        {
            _Server = server;
            _Client = server.Client;
        }

        /// <summary>
        /// Asserts the call throws RpcException and returns its status code; a call that succeeds
        /// fails the test.
        /// </summary>
        static StatusCode Fails(Action call)
        {
            return Assert.Throws<RpcException>(call).StatusCode;
        }

        [Fact]
        public void LogsInRefreshesAndLogsOut()
        {
            LoginResponse anna = _Client.Login(new LoginRequest { UserName = "anna", Password = "pw1", Computer = "PC-L" });
            Assert.True(anna.Success);
            // UserID is the id of the user's row in amo_user.
            Assert.Equal(_Server.Db.GetInt("SELECT id FROM amo_user WHERE user_name = 'anna'"), anna.UserID);
            Assert.Contains("anna", _Client.GetUserList(new Empty()).Users);

            LoginResponse wrong = _Client.Login(new LoginRequest { UserName = "anna", Password = "pw2", Computer = "PC-L" });
            Assert.False(wrong.Success);
            // A wrong password gives Success false and an empty SessionId, not an error; an
            // unknown user name likewise.
            Assert.Equal("", wrong.SessionId);
            Assert.False(_Client.Login(new LoginRequest { UserName = "nobody", Password = "pw1", Computer = "PC-L" }).Success);
            // Only the successful login counts on PC-L; failed attempts open no session.
            Assert.Equal(1, _Client.GetUserCountFromSameWorkstation(new GetUserCountFromSameWorkstationRequest { Computer = "PC-L" }).Count);

            _Client.RefreshSession(new RefreshSessionRequest { SessionId = anna.SessionId });
            _Client.Logout(new LogoutRequest { SessionId = anna.SessionId });
            // After logout the session id is unknown, so both refresh and a second logout raise
            // NotFound and the workstation count falls to 0.
            Assert.Equal(StatusCode.NotFound, Fails(() => _Client.RefreshSession(new RefreshSessionRequest { SessionId = anna.SessionId })));
            Assert.Equal(StatusCode.NotFound, Fails(() => _Client.Logout(new LogoutRequest { SessionId = anna.SessionId })));
            Assert.Equal(0, _Client.GetUserCountFromSameWorkstation(new GetUserCountFromSameWorkstationRequest { Computer = "PC-L" }).Count);
        }

        [Fact]
        public void OneServerManagerWithTheSystemPassword()
        {
            // A wrong password leaves no manager connected, so disconnecting fails with
            // FailedPrecondition. Only one manager at a time: a second computer is refused until
            // the first disconnects, and the test disconnects at the end so later tests find none.
            Assert.False(_Client.ConnectServerManager(new ConnectServerManagerRequest { Computer = "ADMIN-1", Password = "s3cre" }).Success);
            Assert.Equal(StatusCode.FailedPrecondition, Fails(() => _Client.DisconnectServerManager(new Empty())));
            Assert.True(_Client.ConnectServerManager(new ConnectServerManagerRequest { Computer = "ADMIN-1", Password = "s3cret" }).Success);
            Assert.False(_Client.ConnectServerManager(new ConnectServerManagerRequest { Computer = "ADMIN-2", Password = "s3cret" }).Success);
            _Client.DisconnectServerManager(new Empty());
            Assert.True(_Client.ConnectServerManager(new ConnectServerManagerRequest { Computer = "ADMIN-2", Password = "s3cret" }).Success);
            _Client.DisconnectServerManager(new Empty());
        }

        [Fact]
        public void WorkstationsAreRegisteredCountedAndUnlocked()
        {
            // Sessions 0 and 1 are on PC-A, session 2 on PC-B.
            string[] sessions = [_Client.Login(new LoginRequest { UserName = "anna", Password = "pw1", Computer = "PC-A" }).SessionId,
                _Client.Login(new LoginRequest { UserName = "ben", Password = "pw2", Computer = "PC-A" }).SessionId,
                _Client.Login(new LoginRequest { UserName = "cleo", Password = "pw3", Computer = "PC-B" }).SessionId];
            Assert.Equal(2, _Client.GetUserCountFromSameWorkstation(new GetUserCountFromSameWorkstationRequest { Computer = "PC-A" }).Count);
            // Subset rather than Equal, since other tests on the shared service may leave more
            // workstations registered.
            Assert.Subset(_Client.GetRegisteredWorkstations(new Empty()).Workstations.ToHashSet(), new HashSet<string> { "PC-A", "PC-B" });
            Assert.Subset(_Client.GetServerWorkstations(new Empty()).Workstations.ToHashSet(), new HashSet<string> { "PC-A", "PC-B" });
            // Reads the locks straight from the table, limited to the two names and sorted, e.g.
            // PC-A,PC-B while both have sessions.
            string Locked() => string.Join(",", _Server.Db.GetRowsAsStringList("SELECT name FROM workstation WHERE is_locked AND name IN ('PC-A', 'PC-B') ORDER BY name").Select(r => r[0]));
            Assert.Equal("PC-A,PC-B", Locked());

            // A workstation stays locked while a session is open on it.
            _Client.Logout(new LogoutRequest { SessionId = sessions[0] });
            _Client.Logout(new LogoutRequest { SessionId = sessions[2] });
            // PC-A keeps its lock because session 1 is still open there; PC-B, with no session
            // left, is unlocked and no longer registered.
            Assert.Equal("PC-A", Locked());
            Assert.DoesNotContain("PC-B", _Client.GetRegisteredWorkstations(new Empty()).Workstations);

            // Unlocking clears locks and registrations even with a session open, yet that session
            // still counts (1 on PC-A) and both workstation rows remain (2).
            Assert.True(_Client.UnlockAllWorkstations(new Empty()).Success);
            Assert.Equal("", Locked());
            Assert.Empty(_Client.GetRegisteredWorkstations(new Empty()).Workstations);
            Assert.Equal(1, _Client.GetUserCountFromSameWorkstation(new GetUserCountFromSameWorkstationRequest { Computer = "PC-A" }).Count);
            Assert.Equal(2, _Server.Db.GetInt("SELECT COUNT(*) FROM workstation WHERE name IN ('PC-A', 'PC-B')"));
            // Ends the last session so it does not skew the counts of other tests.
            _Client.Logout(new LogoutRequest { SessionId = sessions[1] });
        }

        [Fact]
        public void ReadsErpListsAndTableChanges()
        {
            // Seeds one supplier, unit and stock location, which the expected rows take to be id 1
            // in the fresh database, and two articles, the second deactivated.
            _Server.Db.Exec("INSERT INTO erp.supplier (name) VALUES ('Parts Ltd'); INSERT INTO erp.product_unit (name) VALUES ('pcs'); INSERT INTO erp.stock_location (name) VALUES ('Shelf 1');"
                + "INSERT INTO erp.article (article_no, description, product_unit_id, supplier_id, stock_location_id, deactivated) VALUES ('A-1', 'Spark plug', 1, 1, 1, false), ('A-2', 'Filter', 1, 1, 1, true)");
            ERPRequest request = new ERPRequest();
            // Each article row is id, article number, description, the three foreign ids and
            // deactivated as True or False, once AssertRows drops column 1.
            AssertRows(_Client.GetListOfArticle(request).Rows, "1|A-1|Spark plug|1|1|1|False", "2|A-2|Filter|1|1|1|True");
            AssertRows(_Client.GetListOfSupplier(request).Rows, "1|Parts Ltd");
            AssertRows(_Client.GetListOfProductUnit(request).Rows, "1|pcs");
            AssertRows(_Client.GetListOfStockLocation(request).Rows, "1|Shelf 1");

            ERPRequest pc1 = new ERPRequest { TableName = "erp.article", Computer = "PC-1" };
            ERPRequest pc2 = new ERPRequest { TableName = "erp.article", Computer = "PC-2" };
            // Change tracking is kept per table and computer: nothing counts as changed before
            // anything is recorded, and once a change is set after PC-1's retrieval, both
            // computers see it.
            Assert.False(_Client.IsTableContentChanged(pc1).Changed);
            _Client.SetLastRetrieval(pc1);
            _Client.SetTableContentChanged(pc1);
            Assert.True(_Client.IsTableContentChanged(pc1).Changed);
            Assert.True(_Client.IsTableContentChanged(pc2).Changed);
            // A new retrieval clears the change for PC-1 only; PC-2 still sees it, and another
            // table is unaffected.
            _Client.SetLastRetrieval(pc1);
            Assert.False(_Client.IsTableContentChanged(pc1).Changed);
            Assert.True(_Client.IsTableContentChanged(pc2).Changed);
            Assert.False(_Client.IsTableContentChanged(new ERPRequest { TableName = "erp.supplier", Computer = "PC-2" }).Changed);
        }

        /// <summary>
        /// The rows without their guid column, values joined by "|".
        /// </summary>
        static void AssertRows(IEnumerable<StringRow> rows, params string[] expected)
        {
            // The indexed Where drops position 1 only, e.g. values [1, guid, pcs] become 1|pcs.
            Assert.Equal(expected, rows.Select(r => string.Join("|", r.Values.Where((v, i) => i != 1))));
        }

        [Fact]
        public void ListsUsersByKindWithoutPasswords()
        {
            // Values[2] holds the user name in each row.
            string Names(GetListOfUserResponse list) => string.Join(",", list.Rows.Select(r => r.Values[2]));
            // Each list filters by its flag: AMO gives the first two users, warehouse/sales the
            // second only, time tracking the first and third.
            Assert.Equal("anna,ben", Names(_Client.GetListOfAMOUser(new Empty())));
            Assert.Equal("ben", Names(_Client.GetListOfWHSalesUser(new Empty())));
            Assert.Equal("anna,cleo", Names(_Client.GetListOfTimeTrackingUser(new Empty())));
            GetListOfUserResponse all = _Client.GetListOfAllUser(new Empty());
            Assert.Equal("anna,ben,cleo", Names(all));
            // From column 3 on, the first user's row is first name, an empty column, then the four
            // flags as True or False in insert order: admin, AMO, warehouse/sales, time tracking.
            Assert.Equal(new[] { "Anna", "", "True", "True", "False", "True" }, all.Rows[0].Values.Skip(3));
            // No value in any row equals the first user's password.
            Assert.DoesNotContain(all.Rows, r => r.Values.Contains("pw1"));
        }

        [Fact]
        public void TheLicenceServerRefusesEveryLicenceCall()
        {
            // The web stub refuses every licence request, and each call shows how a refusal
            // surfaces: booleans come back false or locked, the key check returns a status and
            // message, and agreement raises PermissionDenied naming the customer.
            Assert.False(_Client.IsCommercialVersion(new Empty()).IsCommercialVersion);
            SetServerHwidResponse hwid = _Client.SetServerHwid(new Empty());
            Assert.False(hwid.Success);
            // The hardware id returned is the implementation's own HardwareId, even though setting
            // it failed.
            Assert.Equal(AMOgRPCServiceImpl.HardwareId, hwid.Hwid);
            Assert.False(_Client.CurrentServiceStatus(new Empty()).NewHardwareID);
            Assert.True(_Client.CheckLicenseIsLocked(new Empty()).IsLocked);
            CheckLicenseKeyStatusResponse key = _Client.CheckLicenseKeyStatus(new CheckLicenseKeyStatusRequest { LicenseKey = "KEY-9" });
            Assert.Equal((AMOgRPCServiceImpl.LICENSE_KEY_INVALID, "The licence key KEY-9 is invalid."), (key.Status, key.Message));
            RpcException agreement = Assert.Throws<RpcException>(() => _Client.LicenseAgreementHasBeenAccepted(new Empty()));
            Assert.Equal((StatusCode.PermissionDenied, "The licence server refused agreement for customer 4711."), (agreement.StatusCode, agreement.Status.Detail));
            GetLicenseInformationResponse info = _Client.GetLicenseInformation(new Empty());
            // Information falls back to the configured customer number with an empty key, zero
            // seats and no expiry date.
            Assert.Equal(("4711", "", 0, 0, 0), (info.CustomerNo, info.LicenseKey, info.AMOUsers, info.WHSalesUsers, info.TimeTrackingUsers));
            Assert.Null(info.ExpiryDate);

            LicenseRequest seat = new LicenseRequest { UserID = 1, Computer = "PC-1" };
            Assert.False(_Client.IsLicenseAvailable4AMOUser(new Empty()).Available);
            Assert.False(_Client.IsLicenseAvailable4WHSalesUser(new Empty()).Available);
            Assert.False(_Client.IsLicenseAvailable4TimeTrackingUser(new Empty()).Available);
            // Every reserve and release call for the three user kinds must raise PermissionDenied;
            // the first is called once more to check its detail text.
            Action[] changes = [() => _Client.ReserveLicense4AMOUser(seat), () => _Client.ReleaseLicense4AMOUser(seat),
                () => _Client.ReserveLicense4WHSalesUser(seat), () => _Client.ReleaseLicense4WHSalesUser(seat),
                () => _Client.ReserveLicense4TimeTrackingUser(seat), () => _Client.ReleaseLicense4TimeTrackingUser(seat)];
            Assert.All(changes, change => Assert.Equal(StatusCode.PermissionDenied, Fails(change)));
            Assert.Equal("The licence server refused reserve (AMOUser) for customer 4711.", Assert.Throws<RpcException>(changes[0]).Status.Detail);
        }
    }
}

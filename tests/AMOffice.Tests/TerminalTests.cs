/*
 * Tests the server's calls that drive a time-clock terminal over TCP. One fixture, shared by every
 * test in the class, recreates a database, stores two time clocks, starts the stub terminal and
 * then the server. Tests call the server through gRPC and cross-check by sending commands straight
 * to the stub through Device, which opens a new connection for each command. Because the database
 * and the stub are shared, each test adds its own employees and asserts only about those.
 */
using System.Diagnostics;
using System.Net.Sockets;
using AMOfficeDBConnector;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// The server (port 51010) on its own database, with the terminal stand-in stubs/terminal on
    /// port 51020 behind time clock Hall (zone UTC+2); time clock Gate names port 51021, where no
    /// terminal runs.
    /// </summary>
    public sealed class TerminalFixture : IDisposable
    {
        public const string Hall = "10000000-0000-0000-0000-000000000001";
        public const string Gate = "10000000-0000-0000-0000-000000000002";
        /// <summary>
        /// Names the same database as the server's config, so rows inserted here are what the
        /// server reads.
        /// </summary>
        public readonly DatabaseConnector Db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_i10" };
        public readonly AMOgRPCService.AMOgRPCServiceClient Client;
        readonly Process _Server;
        readonly Process _Terminal;
        readonly Channel _Channel;

        public TerminalFixture()
        {
            string config = Programs.Config(("DBName", "amoffice_i10"), ("Port", "51010"));
            Programs.AmosWithConfig(config, "dbcreate", "--force");
            // Hall points at the stub's port with a zone offset of 2 hours; Gate points at a port
            // where nothing listens, which makes it the offline clock in the last test.
            Db.Exec("INSERT INTO time_clock (guid, time_clock_type_id, ip_address, port, active, utc_timezone, name, android_id) VALUES (@a, @t, '127.0.0.1', 51020, true, 2, 'Hall', ''), (@b, @t, '127.0.0.1', 51021, true, 0, 'Gate', '')",
                System.Guid.Parse(Hall), System.Guid.Parse("efb2eb81-2694-4f89-90a3-f1c05040393a"), System.Guid.Parse(Gate));
            _Terminal = Programs.StartStub("terminal", "51020");
            _Server = Programs.StartServer(config, 51010, out _Channel);
            Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
        }

        /// <summary>
        /// Sends one command (and the lines after it) to the stand-in as a person at the device
        /// would act, and returns the lines of its answer.
        /// </summary>
        public static List<string> Device(string command, params string[] lines)
        {
            using TcpClient tcp = new TcpClient("127.0.0.1", 51020);
            using StreamReader reader = new StreamReader(tcp.GetStream());
            using StreamWriter writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
            // The command and any extra lines go out in one write, separated and ended by a bare
            // newline because NewLine is set to "\n".
            writer.WriteLine(string.Join("\n", lines.Prepend(command)));
            List<string> answer = [reader.ReadLine()];
            // Only the three listing commands announce a line count. An answer "OK 3" to EMPLOYEES
            // makes the next three lines part of the answer, four entries in all; any other answer
            // is the single first line.
            if (answer[0].StartsWith("OK ") && (command == "EMPLOYEES" || command == "SETUP" || command == "STAMPS"))
            {
                answer.AddRange(Enumerable.Range(0, int.Parse(answer[0].Substring(3))).Select(_ => reader.ReadLine()));
            }
            return answer;
        }

        public void Dispose()
        {
            Programs.StopServer(_Server, _Channel);
            _Terminal.Kill();
        }
    }

    public class TerminalTests : IClassFixture<TerminalFixture>
    {
        readonly TerminalFixture _F;
        readonly AMOgRPCService.AMOgRPCServiceClient _Client;

        public TerminalTests(TerminalFixture fixture)
        {
            _F = fixture;
            _Client = fixture.Client;
        }

        static GuidRequest Clock(string guid)
        {
            return new GuidRequest { Guid = guid };
        }

        /// <summary>
        /// An employee row the time tracking reads; returns its guid.
        /// </summary>
        System.Guid AddEmployee(string card, bool released = false, DateTime? releasedDate = null)
        {
            // A new guid per call keeps this row apart from the rows other tests add to the shared
            // database.
            System.Guid guid = System.Guid.NewGuid();
            _F.Db.Exec("INSERT INTO employee (guid, stamp_card_number, telephone, hired_as, released, released_date, hiring_date, work_time_model_id, pritevik_user_id) VALUES (@g, @c, '', '', @r, @d, '2020-01-01', @m, @e)",
                guid, card, released, releasedDate, System.Guid.Parse("cf514b37-2be6-4888-9cec-2830e31b8b15"), System.Guid.Empty);
            return guid;
        }

        [Fact]
        public void ConnectsAndDisconnects()
        {
            Assert.True(_Client.ConnectToTerminal(Clock(TerminalFixture.Hall)).Success);
            _Client.GetTimeFromTerminal(Clock(TerminalFixture.Hall));
            _Client.DisconnectFromTerminal(Clock(TerminalFixture.Hall));
            // A second disconnect with no connection open is a failed precondition rather than a
            // silent success.
            RpcException again = Assert.Throws<RpcException>(() => _Client.DisconnectFromTerminal(Clock(TerminalFixture.Hall)));
            Assert.Equal(StatusCode.FailedPrecondition, again.StatusCode);
        }

        [Fact]
        public void PushesTheEmployeesWithACardWhoAreActive()
        {
            System.Guid anna = AddEmployee("4711");
            // Released with no release date counts as gone, and so does released yesterday; a
            // release date 30 days ahead still counts as active, which EmployeeIsActive confirms
            // before the push.
            AddEmployee("4712", released: true);
            AddEmployee("4713", released: true, releasedDate: DateTime.Today.AddDays(-1));
            System.Guid carl = AddEmployee("4714", released: true, releasedDate: DateTime.Today.AddDays(30));
            Assert.True(_Client.EmployeeIsActive(Clock(carl.ToString())).Success);
            // An employee with an empty card number must not reach the terminal, as the last
            // assertion checks.
            AddEmployee("");
            _Client.UpdateAllEmployeesInTerminal(Clock(TerminalFixture.Hall));
            // Single with a predicate tolerates employees that other tests pushed, and fails only
            // if this guid appears twice or not at all.
            VallaVo.Employee pushed = Assert.Single(_Client.GetAllEmployeesFromTerminal(Clock(TerminalFixture.Hall)).Employees, e => e.Guid == anna.ToString());
            Assert.Equal("4711", pushed.StampCardNumber);
            Assert.Contains(_Client.GetAllEmployeesFromTerminal(Clock(TerminalFixture.Hall)).Employees, e => e.Guid == carl.ToString());
            Assert.DoesNotContain(_Client.GetAllEmployeesFromTerminal(Clock(TerminalFixture.Hall)).Employees, e => e.StampCardNumber == "4712" || e.StampCardNumber == "4713" || e.StampCardNumber == "");
        }

        [Fact]
        public void SetsTheTerminalClockToServerTimeInTheClocksZone()
        {
            // The stub's clock is first set to an old value, so the later checks cannot pass on a
            // clock that was already right.
            TerminalFixture.Device("TIME", "2001-02-03T04:05:06");
            _Client.SetTimeInTerminal(Clock(TerminalFixture.Hall));
            // The server reports the device time back in UTC, with Hall's offset of 2 hours
            // removed, so it matches the current UTC time within five seconds.
            Assert.InRange(_Client.GetTimeFromTerminal(Clock(TerminalFixture.Hall)).Time.ToDateTime(), DateTime.UtcNow.AddSeconds(-5), DateTime.UtcNow.AddSeconds(5));
            // Substring(3) drops the "OK " prefix; the raw device time must be UTC plus two hours,
            // the zone stored for Hall.
            DateTime onDevice = DateTime.Parse(TerminalFixture.Device("TIME")[0].Substring(3));
            Assert.InRange(onDevice, DateTime.UtcNow.AddHours(2).AddSeconds(-5), DateTime.UtcNow.AddHours(2).AddSeconds(5));
        }

        [Fact]
        public void WritesTheSetupAndReportsARefusal()
        {
            // The setup text mixes CRLF and LF and ends in a newline; the stub must still report
            // both key=value lines without a carriage return.
            _Client.WriteSetupToTerminal(new Setup2Terminal { TimeClockId = TerminalFixture.Hall, Setup = "Volume=3\r\nGreeting=Guten Tag\n" });
            // The stub's answer also holds its "OK n" header line, so the test checks only that
            // the two lines are among it, not that the sets are equal.
            Assert.Subset(TerminalFixture.Device("SETUP").ToHashSet(), new HashSet<string> { "Volume=3", "Greeting=Guten Tag" });
            // A setup line without '=' is refused, and the refusal reaches the caller as
            // FailedPrecondition.
            RpcException refused = Assert.Throws<RpcException>(() => _Client.WriteSetupToTerminal(new Setup2Terminal { TimeClockId = TerminalFixture.Hall, Setup = "no key" }));
            Assert.Equal(StatusCode.FailedPrecondition, refused.StatusCode);
        }

        [Fact]
        public void StampsMadeOnTheTerminalArriveOnceInTheDatabase()
        {
            System.Guid ben = AddEmployee("0815");
            _Client.UpdateAllEmployeesInTerminal(Clock(TerminalFixture.Hall));
            // The device clock is set to the current time in Hall's zone, so stamps taken now
            // convert back to a UTC time within the last minute.
            TerminalFixture.Device("TIME", DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ss"));
            Assert.StartsWith("OK", TerminalFixture.Device("STAMP 0815 0")[0]);
            Assert.StartsWith("OK", TerminalFixture.Device("STAMP 0815 5")[0]);
            Assert.Equal(2, _Client.GetAllStampsFromTerminal(Clock(TerminalFixture.Hall)).Stamps.Count(s => s.EmployeeId == ben.ToString()));
            _Client.RefreshTimeClock(Clock(TerminalFixture.Hall));
            // Refreshing twice reads the same terminal stamps twice; the day must still hold
            // exactly one stamp per status, so stamps already stored are not imported again.
            _Client.RefreshTimeClock(Clock(TerminalFixture.Hall));
            // Single shows that both stamps landed on one day row.
            string day = _F.Db.GetRowsAsStringList("SELECT DISTINCT day_id FROM stamp WHERE employee_id = @e", ben).Single()[0];
            List<Stamp> stamps = _Client.GetStampsByDay(new GuidRequest { Guid = day }).Stamps.OrderBy(s => s.Status).ToList();
            Assert.Equal([0, 5], stamps.Select(s => s.Status));
            Assert.All(stamps, s => Assert.Equal(TerminalFixture.Hall, s.TimeClockId));
            Assert.InRange(stamps[0].StampTime.ToDateTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        }

        [Fact]
        public void AClockWithoutTerminalIsOfflineAndItsCallsUnavailable()
        {
            Assert.True(_Client.CheckIfTimeClockIsOnline(Clock(TerminalFixture.Hall)).Success);
            Assert.False(_Client.CheckIfTimeClockIsOnline(Clock(TerminalFixture.Gate)).Success);
            // This is the same id the server tests use as the tablet's clock; the online check
            // answers false for it rather than failing.
            Assert.False(_Client.CheckIfTimeClockIsOnline(Clock("9c40e076-ca25-474f-ac3a-768ee8d28269")).Success);
            // A known clock with no reachable terminal gives Unavailable, while an unknown clock
            // id gives NotFound, so callers can tell the two apart.
            Assert.Equal(StatusCode.Unavailable, Assert.Throws<RpcException>(() => _Client.ConnectToTerminal(Clock(TerminalFixture.Gate))).StatusCode);
            Assert.Equal(StatusCode.Unavailable, Assert.Throws<RpcException>(() => _Client.RefreshTimeClock(Clock(TerminalFixture.Gate))).StatusCode);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => _Client.GetTimeFromTerminal(Clock(System.Guid.NewGuid().ToString()))).StatusCode);
        }
    }
}

/*
 * xUnit builds a new instance of this class for every test, so the constructor and Dispose start
 * and stop a fresh server for each one, and every test sees empty state. The tests drive that
 * server through the generated gRPC client. They check the greeting and status calls, the two
 * separate lock tables kept by numeric ID and by guid, and the JSON text that the message classes
 * print.
 */
using System.Diagnostics;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// Calls the started server with a real gRPC client.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// Every test uses this port. Dispose stops the previous test's server before the next
        /// constructor starts a new one, which relies on xUnit running the tests of one class one
        /// after another.
        /// </summary>
        const int Port = 50123;
        readonly Process _Server;
        readonly Channel _Channel;
        readonly AMOgRPCService.AMOgRPCServiceClient _Client;

        public ServiceTests()
        {
            _Server = Programs.StartServer(Programs.Config(("Port", Port.ToString())), Port, out _Channel);
            _Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
        }

        public void Dispose()
        {
            Programs.StopServer(_Server, _Channel);
        }

        [Fact]
        public void AnswersHelloAndStatus()
        {
            Assert.Equal("Hello Anna", _Client.SayHello(new HelloRequest { Name = "Anna" }).Message);
            CurrentServiceStatusResponse status = _Client.CurrentServiceStatus(new Empty());
            Assert.Equal("1.0.0", status.Version);
            // StartTime is a protobuf Timestamp, so ToDateTime yields UTC, compared with the
            // current UTC time with two minutes of slack for startup.
            Assert.InRange(status.StartTime.ToDateTime(), DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow);
            Assert.False(status.Shutdown);
        }

        [Fact]
        public void LocksByIdAndGuidApart()
        {
            string guid = System.Guid.NewGuid().ToString();
            LockInformation anna = new LockInformation { UserID = 7, UserName = "Anna", Computer = "PC1", OrderNo = 3 };
            _Client.LockID(new LockIDRequest { ID = 42, LockInformation = anna });
            // A second lock on an ID that is already held fails with AlreadyExists whatever lock
            // information it carries, and the first holder's data stays, as the next read shows.
            RpcException twice = Assert.Throws<RpcException>(() => _Client.LockID(new LockIDRequest { ID = 42, LockInformation = new LockInformation { UserName = "Ben" } }));
            Assert.Equal(StatusCode.AlreadyExists, twice.StatusCode);

            IsIDLockedResponse locked = _Client.IsIDLocked(new IsIDLockedRequest { ID = 42 });
            Assert.True(locked.IsLocked);
            Assert.Equal(("Anna", "PC1", 7, 3), (locked.LockInformation.UserName, locked.LockInformation.Computer, locked.LockInformation.UserID, locked.LockInformation.OrderNo));
            Assert.False(_Client.IsIDLocked(new IsIDLockedRequest { ID = 43 }).IsLocked);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => _Client.UnlockID(new UnlockIDRequest { ID = 43 })).StatusCode);

            Assert.False(_Client.IsGuidLocked(new IsGuidLockedRequest { Guid = guid }).IsLocked);
            _Client.LockGuid(new LockGuidRequest { Guid = guid, LockInformation = anna });
            Assert.Equal(StatusCode.AlreadyExists, Assert.Throws<RpcException>(() => _Client.LockGuid(new LockGuidRequest { Guid = guid })).StatusCode);
            Assert.Equal("Anna", _Client.IsGuidLocked(new IsGuidLockedRequest { Guid = guid }).LockInformation.UserName);
            // One ID lock plus one guid lock: GetNumberOfLocks counts both kinds together, and the
            // exact figure holds because each test starts on an empty server.
            Assert.Equal(2, _Client.GetNumberOfLocks(new Empty()).Value);

            _Client.UnlockID(new UnlockIDRequest { ID = 42 });
            Assert.False(_Client.IsIDLocked(new IsIDLockedRequest { ID = 42 }).IsLocked);
            // Unlocking the ID leaves the guid lock in place, so the two tables are independent
            // even though they are counted as one.
            Assert.True(_Client.IsGuidLocked(new IsGuidLockedRequest { Guid = guid }).IsLocked);
            _Client.UnlockGuid(new UnlockGuidRequest { Guid = guid });
            Assert.Equal(0, _Client.GetNumberOfLocks(new Empty()).Value);
        }

        [Fact]
        public void HandKeptMessagePrintsItsJson()
        {
            LockInformation info = new LockInformation(new AMOfficeShared.LockInformation { UserID = 5, UserName = "Anna", Time = new DateTime(2024, 3, 1), OrderNo = 9 });
            // Fields left at their defaults, such as the unset computer name, are missing from the
            // printed text, and the time prints as a UTC timestamp ending in Z.
            Assert.Equal("{ \"UserID\": 5, \"UserName\": \"Anna\", \"Time\": \"2024-03-01T00:00:00Z\", \"OrderNo\": 9 }", info.ToString());
            Assert.Equal("{ \"Guid\": \"g\", \"Hours\": 2, \"Cycle1\": 1.5 }", new VallaVo.OperationTime { Guid = "g", Hours = 2, Cycle1 = 1.5f }.ToString());
            Assert.Equal("{ \"Guid\": \"e\", \"PermIds\": [ 1, 2 ] }", new Employee { Guid = "e", PermIds = { 1, 2 } }.ToString());
        }
    }
}

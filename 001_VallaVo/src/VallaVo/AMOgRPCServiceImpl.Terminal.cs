using System.Collections.Concurrent;
using System.Net.Sockets;
using AMOfficeShared;
using Fennotix.Service.Terminal;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using TT = PRITEVIKTimetracking.Classes;

namespace VallaVo
{
    /// <summary>
    /// Time-clock terminals, addressed by the guid of their time clock, whose IpAddress and Port
    /// the database gives. A terminal that cannot be reached fails the call with Unavailable, a
    /// command the terminal refuses with FailedPrecondition. Times on a terminal's clock are
    /// the time clock's zone (UtcTimezone hours past UTC); on the wire they are UTC.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        /// <summary>
        /// Terminals connected through ConnectToTerminal, by time clock; the other calls use this
        /// connection while it is open, and one of their own otherwise.
        /// </summary>
        private readonly ConcurrentDictionary<System.Guid, TerminalClient> _Terminals = new ConcurrentDictionary<System.Guid, TerminalClient>();

        #endregion

        #region Terminal calls

        public override Task<GetAllStampsFromTerminalResponse> GetAllStampsFromTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                GetAllStampsFromTerminalResponse response = new GetAllStampsFromTerminalResponse();
                response.Stamps.AddRange(terminal.GetStamps().Select(s => new Stamp
                {
                    TimeClockId = clock.Guid.ToString(),
                    EmployeeId = s.EmployeeId.ToString(),
                    StampTime = Timestamp.FromDateTime(ToUtc(clock, s.Time)),
                    Status = s.Status
                }));
                return response;
            });
        }

        public override Task<GetAllEmployeesFromTerminalResponse> GetAllEmployeesFromTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                GetAllEmployeesFromTerminalResponse response = new GetAllEmployeesFromTerminalResponse();
                response.Employees.AddRange(terminal.GetEmployees().Select(e => new Employee { Guid = e.Guid.ToString(), StampCardNumber = e.CardNumber }));
                return response;
            });
        }

        public override Task<GetTimeFromTerminalResponse> GetTimeFromTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) => new GetTimeFromTerminalResponse { Time = Timestamp.FromDateTime(ToUtc(clock, terminal.GetTime())) });
        }

        /// <summary>
        /// Sets the terminal's clock to the server's time in the time clock's zone.
        /// </summary>
        public override Task<Empty> SetTimeInTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                terminal.SetTime(DateTime.UtcNow.AddHours(clock.UtcTimezone));
                return new Empty();
            });
        }

        /// <summary>
        /// Opens a connection to the terminal and keeps it until DisconnectFromTerminal.
        /// </summary>
        public override Task<ConnectToTerminalResponse> ConnectToTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                TerminalClient connected = _Terminals.GetOrAdd(clock.Guid, _ => new TerminalClient(clock.IpAddress, clock.Port));
                connected.Connect();
                return new ConnectToTerminalResponse { Success = connected.IsConnected };
            }, connect: false);
        }

        /// <summary>
        /// Closes the connection ConnectToTerminal opened; without one, FailedPrecondition.
        /// </summary>
        public override Task<Empty> DisconnectFromTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                if (!_Terminals.TryRemove(clock.Guid, out TerminalClient connected) || !connected.IsConnected)
                {
                    throw new RpcException(new Status(StatusCode.FailedPrecondition, $"The time clock {clock.Guid} is not connected."));
                }
                connected.Disconnect();
                return new Empty();
            }, connect: false);
        }

        /// <summary>
        /// Replaces the terminal's employees with the employees of the database who are active
        /// (as EmployeeIsActive counts them) and have a stamp card.
        /// </summary>
        public override Task<Empty> UpdateAllEmployeesInTerminal(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                using TT.timetrackingContext db = new TT.timetrackingContext();
                terminal.SetEmployees(db.Employees.Where(IsActive()).Where(e => e.StampCardNumber != null && e.StampCardNumber != "")
                    .OrderBy(e => e.StampCardNumber).Select(e => new TerminalEmployee { Guid = e.Guid, CardNumber = e.StampCardNumber }).ToList());
                return new Empty();
            });
        }

        /// <summary>
        /// Writes the setup (key=value lines) to the terminal of request.TimeClockId.
        /// </summary>
        public override Task<Empty> WriteSetupToTerminal(Setup2Terminal request, ServerCallContext context)
        {
            return RunOnTerminal(request.TimeClockId, (clock, terminal) =>
            {
                terminal.WriteSetup(request.Setup);
                return new Empty();
            });
        }

        public override Task<SuccessResponse> CheckIfTimeClockIsOnline(GuidRequest request, ServerCallContext context)
        {
            TT.TimeClock clock = FindTimeClock(request.Guid);
            return Success(TerminalClient.IsOnline(clock.IpAddress, clock.Port));
        }

        /// <summary>
        /// Pulls the stamps the database lacks from the terminal into the database now, as the
        /// quarter-hour worker does for every active time clock.
        /// </summary>
        public override Task<Empty> RefreshTimeClock(GuidRequest request, ServerCallContext context)
        {
            return RunOnTerminal(request.Guid, (clock, terminal) =>
            {
                ImportStamps(clock, terminal);
                return new Empty();
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores the stamps of the terminal that the database lacks (same time clock, employee,
        /// time and status) as a tablet's stamps are stored, making the employee's day where it
        /// is missing, and returns how many. A stamp refused there (an unknown employee, or a
        /// status the day does not allow) is logged and left out.
        /// </summary>
        public static int ImportStamps(TT.TimeClock clock, TerminalClient terminal)
        {
            int count = 0;
            using TT.timetrackingContext db = new TT.timetrackingContext();
            foreach (TerminalStamp stamp in terminal.GetStamps())
            {
                DateTime time = ToUtc(clock, stamp.Time);
                if (db.Stamps.Any(s => s.TimeClockId == clock.Guid && s.EmployeeId == stamp.EmployeeId && s.StampTime == time && s.Status == stamp.Status))
                {
                    continue;
                }
                Stamp message = new Stamp { TimeClockId = clock.Guid.ToString(), EmployeeId = stamp.EmployeeId.ToString(), StampTime = Timestamp.FromDateTime(time), Status = stamp.Status };
                if (TabletStamp(message).Status == STAMP_NONE)
                {
                    Logging.AMOLogger?.Warn("Time clock {0}: stamp {1} (card {2}, {3:u}, status {4}) refused", clock.Name, stamp.RecordNo, stamp.CardNumber, time, stamp.Status);
                    continue;
                }
                count++;
            }
            if (count > 0)
            {
                Logging.AMOLogger?.Info("Time clock {0}: {1} stamps imported", clock.Name, count);
            }
            return count;
        }

        /// <summary>
        /// The time clock of the guid; NotFound when the database has none.
        /// </summary>
        private static TT.TimeClock FindTimeClock(string guid)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            return db.TimeClocks.Find(ToGuid(guid))
                ?? throw new RpcException(new Status(StatusCode.NotFound, $"No time clock {guid}."));
        }

        /// <summary>
        /// A time of the terminal's clock as UTC.
        /// </summary>
        private static DateTime ToUtc(TT.TimeClock clock, DateTime terminalTime)
        {
            return DateTime.SpecifyKind(terminalTime.AddHours(-clock.UtcTimezone), DateTimeKind.Utc);
        }

        /// <summary>
        /// Runs the action on the time clock's terminal: over the connection ConnectToTerminal
        /// keeps, else (with connect) over one of its own for this call. Failures of the terminal
        /// become the call's status.
        /// </summary>
        private Task<T> RunOnTerminal<T>(string guid, Func<TT.TimeClock, TerminalClient, T> action, bool connect = true)
        {
            TT.TimeClock clock = FindTimeClock(guid);
            TerminalClient own = null;
            try
            {
                TerminalClient terminal = null;
                if (connect && !(_Terminals.TryGetValue(clock.Guid, out terminal) && terminal.IsConnected))
                {
                    terminal = own = new TerminalClient(clock.IpAddress, clock.Port);
                    own.Connect();
                }
                T result = action(clock, terminal);
                own?.Disconnect();
                return Task.FromResult(result);
            }
            catch (Exception ex) when (ex is SocketException || ex is IOException)
            {
                throw new RpcException(new Status(StatusCode.Unavailable, $"The time clock {clock.Name} ({clock.IpAddress}:{clock.Port}) cannot be reached: {ex.Message}"));
            }
            catch (TerminalException ex)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, $"The time clock {clock.Name} refused: {ex.Message}"));
            }
            finally
            {
                own?.Dispose();
            }
        }

        #endregion
    }
}

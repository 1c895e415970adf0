using System.Collections.Concurrent;
using AMOfficeDBConnector;
using AMOfficeShared;
using Fennotix.Service;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// Login and sessions of the users stored in amo_user, the server manager, and the
    /// workstations the users log in from.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region LoginSession

        /// <summary>
        /// A user logged in from a workstation.
        /// </summary>
        private sealed class LoginSession
        {
            public int UserID { get; init; }

            public string UserName { get; init; }

            public string Computer { get; init; }

            public DateTime LastRefresh { get; set; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The open sessions by their id.
        /// </summary>
        private readonly ConcurrentDictionary<string, LoginSession> _Sessions = new ConcurrentDictionary<string, LoginSession>();

        /// <summary>
        /// The computer of the connected server manager, or null when none is connected.
        /// </summary>
        private string _ServerManagerComputer;
        private readonly object _ServerManagerLock = new object();

        #endregion

        #region Login and session

        /// <summary>
        /// Logs the user in with the password stored for it and registers the workstation. A
        /// wrong user name or password answers Success false and opens no session.
        /// </summary>
        public override Task<LoginResponse> Login(LoginRequest request, ServerCallContext context)
        {
            List<string[]> rows = DBSession.DatabaseConnector.GetRowsAsStringList("SELECT id, user_name FROM amo_user WHERE user_name = @name AND password = @password", request.UserName, request.Password);
            if (rows.Count == 0)
            {
                Logging.AMOLogger?.Info("Login of {0} on {1} refused", request.UserName, request.Computer);
                return Task.FromResult(new LoginResponse { Success = false });
            }
            LoginSession session = new LoginSession { UserID = int.Parse(rows[0][0]), UserName = rows[0][1], Computer = request.Computer, LastRefresh = DateTime.Now };
            string sessionId = System.Guid.NewGuid().ToString();
            // Sessions and workstations change together, so a logout on the same computer cannot
            // unregister it between the two steps.
            lock (_Sessions)
            {
                Globals.WorkstationList.Register(request.Computer);
                _Sessions[sessionId] = session;
            }
            Logging.AMOLogger?.Info("{0} logged in on {1}", session.UserName, session.Computer);
            return Task.FromResult(new LoginResponse { Success = true, SessionId = sessionId, UserID = session.UserID });
        }

        /// <summary>
        /// Closes the session. The workstation is unregistered when no other session is open on
        /// it. An unknown session fails with NotFound.
        /// </summary>
        public override Task<Empty> Logout(LogoutRequest request, ServerCallContext context)
        {
            LoginSession session;
            lock (_Sessions)
            {
                if (!_Sessions.TryRemove(request.SessionId, out session))
                {
                    throw new RpcException(new Status(StatusCode.NotFound, "Unknown session " + request.SessionId));
                }
                if (!_Sessions.Values.Any(s => s.Computer == session.Computer))
                {
                    Globals.WorkstationList.Unregister(session.Computer);
                }
            }
            Logging.AMOLogger?.Info("{0} logged out on {1}", session.UserName, session.Computer);
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Notes that the session's client is still there. An unknown session fails with
        /// NotFound.
        /// </summary>
        public override Task<Empty> RefreshSession(RefreshSessionRequest request, ServerCallContext context)
        {
            if (!_Sessions.TryGetValue(request.SessionId, out LoginSession session))
            {
                throw new RpcException(new Status(StatusCode.NotFound, "Unknown session " + request.SessionId));
            }
            session.LastRefresh = DateTime.Now;
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// The user names of the open sessions.
        /// </summary>
        public override Task<GetUserListResponse> GetUserList(Empty request, ServerCallContext context)
        {
            GetUserListResponse response = new GetUserListResponse();
            response.Users.AddRange(_Sessions.Values.Select(s => s.UserName).OrderBy(name => name));
            return Task.FromResult(response);
        }

        #endregion

        #region Server manager

        /// <summary>
        /// Connects the server manager with the system password of the settings (a missing one
        /// is compared as empty, as amos does). One server manager is connected at a time: while
        /// one is connected from another computer, the connection is refused.
        /// </summary>
        public override Task<ConnectServerManagerResponse> ConnectServerManager(ConnectServerManagerRequest request, ServerCallContext context)
        {
            bool success = false;
            if (request.Password == (new SettingsHelper().SystemPWD ?? ""))
            {
                lock (_ServerManagerLock)
                {
                    if (_ServerManagerComputer == null || _ServerManagerComputer == request.Computer)
                    {
                        _ServerManagerComputer = request.Computer;
                        success = true;
                    }
                }
            }
            Logging.AMOLogger?.Info("Server manager on {0} " + (success ? "connected" : "refused"), request.Computer);
            return Task.FromResult(new ConnectServerManagerResponse { Success = success });
        }

        /// <summary>
        /// Disconnects the server manager. Without one connected it fails with
        /// FailedPrecondition.
        /// </summary>
        public override Task<Empty> DisconnectServerManager(Empty request, ServerCallContext context)
        {
            lock (_ServerManagerLock)
            {
                if (_ServerManagerComputer == null)
                {
                    throw new RpcException(new Status(StatusCode.FailedPrecondition, "No server manager is connected"));
                }
                Logging.AMOLogger?.Info("Server manager on {0} disconnected", _ServerManagerComputer);
                _ServerManagerComputer = null;
            }
            return Task.FromResult(new Empty());
        }

        #endregion

        #region Workstations

        /// <summary>
        /// The workstations registered since the service started.
        /// </summary>
        public override Task<GetRegisteredWorkstationsResponse> GetRegisteredWorkstations(Empty request, ServerCallContext context)
        {
            GetRegisteredWorkstationsResponse response = new GetRegisteredWorkstationsResponse();
            response.Workstations.AddRange(Globals.WorkstationList.Names);
            return Task.FromResult(response);
        }

        /// <summary>
        /// Every workstation stored in the database, locked or not.
        /// </summary>
        public override Task<GetServerWorkstationsResponse> GetServerWorkstations(Empty request, ServerCallContext context)
        {
            GetServerWorkstationsResponse response = new GetServerWorkstationsResponse();
            response.Workstations.AddRange(DBSession.DatabaseConnector.GetRowsAsStringList("SELECT name FROM workstation ORDER BY name").Select(row => row[0]));
            return Task.FromResult(response);
        }

        /// <summary>
        /// Clears the workstation locks in the database, as amos unlock_all_workstations does,
        /// and the list of registered workstations. The sessions stay open.
        /// </summary>
        public override Task<UnlockAllWorkstationsResponse> UnlockAllWorkstations(Empty request, ServerCallContext context)
        {
            List<string> unlocked = Globals.WorkstationList.UnlockAll();
            Logging.AMOLogger?.Info("{0} workstations unlocked", unlocked.Count);
            return Task.FromResult(new UnlockAllWorkstationsResponse { Success = true });
        }

        /// <summary>
        /// The number of open sessions on the computer.
        /// </summary>
        public override Task<GetUserCountFromSameWorkstationResponse> GetUserCountFromSameWorkstation(GetUserCountFromSameWorkstationRequest request, ServerCallContext context)
        {
            return Task.FromResult(new GetUserCountFromSameWorkstationResponse { Count = _Sessions.Values.Count(s => s.Computer == request.Computer) });
        }

        #endregion
    }
}

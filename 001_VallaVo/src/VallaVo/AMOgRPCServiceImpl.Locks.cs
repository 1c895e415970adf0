using System.Collections.Concurrent;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// Record locks, held in memory. Locks by id and locks by guid are kept apart: a lock taken
    /// through one set of calls is not seen by the other.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        private readonly ConcurrentDictionary<int, AMOfficeShared.LockInformation> _IdLocks = new ConcurrentDictionary<int, AMOfficeShared.LockInformation>();
        private readonly ConcurrentDictionary<System.Guid, AMOfficeShared.LockInformation> _GuidLocks = new ConcurrentDictionary<System.Guid, AMOfficeShared.LockInformation>();

        #endregion

        #region Locks by id

        /// <summary>
        /// Locks the id for the holder of the request. An id that is already locked fails with
        /// AlreadyExists.
        /// </summary>
        public override Task<Empty> LockID(LockIDRequest request, ServerCallContext context)
        {
            TakeLock(_IdLocks, request.ID, request.LockInformation);
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Releases the lock on the id. An id that is not locked fails with NotFound.
        /// </summary>
        public override Task<Empty> UnlockID(UnlockIDRequest request, ServerCallContext context)
        {
            ReleaseLock(_IdLocks, request.ID);
            return Task.FromResult(new Empty());
        }

        public override Task<IsIDLockedResponse> IsIDLocked(IsIDLockedRequest request, ServerCallContext context)
        {
            IsIDLockedResponse response = new IsIDLockedResponse();
            if (_IdLocks.TryGetValue(request.ID, out AMOfficeShared.LockInformation holder))
            {
                response.IsLocked = true;
                response.LockInformation = new LockInformation(holder);
            }
            return Task.FromResult(response);
        }

        #endregion

        #region Locks by guid

        public override Task<Empty> LockGuid(LockGuidRequest request, ServerCallContext context)
        {
            TakeLock(_GuidLocks, System.Guid.Parse(request.Guid), request.LockInformation);
            return Task.FromResult(new Empty());
        }

        public override Task<Empty> UnlockGuid(UnlockGuidRequest request, ServerCallContext context)
        {
            ReleaseLock(_GuidLocks, System.Guid.Parse(request.Guid));
            return Task.FromResult(new Empty());
        }

        public override Task<IsGuidLockedResponse> IsGuidLocked(IsGuidLockedRequest request, ServerCallContext context)
        {
            IsGuidLockedResponse response = new IsGuidLockedResponse();
            if (_GuidLocks.TryGetValue(System.Guid.Parse(request.Guid), out AMOfficeShared.LockInformation holder))
            {
                response.IsLocked = true;
                response.LockInformation = new LockInformation(holder);
            }
            return Task.FromResult(response);
        }

        #endregion

        #region Both

        /// <summary>
        /// Number of locks held, by id and by guid together.
        /// </summary>
        public override Task<IntResponse> GetNumberOfLocks(Empty request, ServerCallContext context)
        {
            return Task.FromResult(new IntResponse { Value = _IdLocks.Count + _GuidLocks.Count });
        }

        /// <summary>
        /// Adds the lock in one step, so of two callers taking the same key only one succeeds.
        /// The lock time is the server's time.
        /// </summary>
        private static void TakeLock<T>(ConcurrentDictionary<T, AMOfficeShared.LockInformation> locks, T key, LockInformation holder)
        {
            AMOfficeShared.LockInformation info = new AMOfficeShared.LockInformation
            {
                UserID = holder?.UserID ?? 0,
                UserName = holder?.UserName ?? string.Empty,
                Computer = holder?.Computer ?? string.Empty,
                OrderNo = holder?.OrderNo ?? 0,
                Time = DateTime.Now
            };
            if (!locks.TryAdd(key, info))
            {
                locks.TryGetValue(key, out AMOfficeShared.LockInformation current);
                throw new RpcException(new Status(StatusCode.AlreadyExists, $"{key} is locked by {current?.UserName} on {current?.Computer}"));
            }
        }

        private static void ReleaseLock<T>(ConcurrentDictionary<T, AMOfficeShared.LockInformation> locks, T key)
        {
            if (!locks.TryRemove(key, out _))
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"{key} is not locked"));
            }
        }

        #endregion
    }
}

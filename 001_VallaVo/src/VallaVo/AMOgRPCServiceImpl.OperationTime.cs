using Fennotix.Service;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using OpTime = Fennotix.AMOffice.Base.OpTime;

namespace VallaVo
{
    /// <summary>
    /// Operation times and intervals of the database, and rows of a query. The operation times
    /// and intervals served are kept in the lists of Globals.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Operation times

        /// <summary>
        /// The operation time with the id, read from the database; an unknown id fails with
        /// NotFound.
        /// </summary>
        public override Task<OperationTime> GetOperationTime(OperationTimeIdRequest request, ServerCallContext context)
        {
            OpTime.OperationTime opTime = LoadOperationTime(request.Id);
            return Task.FromResult(new OperationTime(opTime));
        }

        /// <summary>
        /// Deletes the operation time with the id; an unknown id fails with NotFound.
        /// </summary>
        public override Task<Empty> DeleteOperationTime(OperationTimeIdRequest request, ServerCallContext context)
        {
            OpTime.OperationTime opTime = LoadOperationTime(request.Id);
            opTime.Delete();
            lock (Globals.ListOfOperationTime)
            {
                Globals.ListOfOperationTime.RemoveAll(x => x.Id == request.Id);
            }
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Reads the operation time and puts it in place of the one the list held.
        /// </summary>
        private static OpTime.OperationTime LoadOperationTime(int id)
        {
            OpTime.OperationTime opTime = new OpTime.OperationTime(id);
            if (opTime.Id <= 0)
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"Operation time {id} not found"));
            }
            lock (Globals.ListOfOperationTime)
            {
                Globals.ListOfOperationTime.RemoveAll(x => x.Id == id);
                Globals.ListOfOperationTime.Add(opTime);
            }
            return opTime;
        }

        #endregion

        #region Operation time intervals

        /// <summary>
        /// The interval with the id, read from the database; an unknown id fails with NotFound.
        /// </summary>
        public override Task<OperationTimeInterval> GetOperationTimeInterval(OperationTimeIntervalIdRequest request, ServerCallContext context)
        {
            OpTime.OperationTimeInterval interval = LoadOperationTimeInterval(request.Id);
            return Task.FromResult(new OperationTimeInterval
            {
                Guid = interval.Guid.ToString(),
                Hours = interval.Hours,
                Minutes = interval.Minutes,
                Landings = interval.Landings,
                Cycle1 = interval.Cycle1,
                Cycle2 = interval.Cycle2,
                Cycle3 = interval.Cycle3,
                Cycle4 = interval.Cycle4,
                Counter1 = interval.Counter1,
                Counter2 = interval.Counter2
            });
        }

        /// <summary>
        /// Deletes the interval with the id; an unknown id fails with NotFound.
        /// </summary>
        public override Task<Empty> DeleteOperationTimeInterval(OperationTimeIntervalIdRequest request, ServerCallContext context)
        {
            OpTime.OperationTimeInterval interval = LoadOperationTimeInterval(request.Id);
            interval.Delete();
            lock (Globals.ListOfOperationTimeInterval)
            {
                Globals.ListOfOperationTimeInterval.RemoveAll(x => x.Id == request.Id);
            }
            return Task.FromResult(new Empty());
        }

        private static OpTime.OperationTimeInterval LoadOperationTimeInterval(int id)
        {
            OpTime.OperationTimeInterval interval = new OpTime.OperationTimeInterval(id);
            if (interval.Id <= 0)
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"Operation time interval {id} not found"));
            }
            lock (Globals.ListOfOperationTimeInterval)
            {
                Globals.ListOfOperationTimeInterval.RemoveAll(x => x.Id == id);
                Globals.ListOfOperationTimeInterval.Add(interval);
            }
            return interval;
        }

        #endregion

        #region Rows of a query

        /// <summary>
        /// Runs the query with its arguments (bound to its @markers in order) and answers its rows
        /// as strings. A query the database refuses fails with InvalidArgument.
        /// </summary>
        public override Task<GetRowsAsStringListResponse> GetRowsAsStringList(GetRowsAsStringListRequest request, ServerCallContext context)
        {
            GetRowsAsStringListResponse response = new GetRowsAsStringListResponse();
            try
            {
                response.Rows.AddRange(ReadListRows(request.Sql, request.Args.ToArray<object>()));
            }
            catch (Npgsql.PostgresException ex)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, ex.MessageText));
            }
            return Task.FromResult(response);
        }

        #endregion
    }
}

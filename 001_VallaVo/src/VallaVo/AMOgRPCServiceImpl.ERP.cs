using System.Collections.Concurrent;
using AMOfficeDBConnector;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// The ERP lists and the user lists, read from their tables, and the change flags of the
    /// tables: a workstation asks whether a table changed since it last read it.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        /// <summary>
        /// When each table's content last changed, by table name.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> _TableChanged = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// When each computer last read each table, by (table name, computer).
        /// </summary>
        private readonly ConcurrentDictionary<(string Table, string Computer), DateTime> _LastRetrieval = new ConcurrentDictionary<(string Table, string Computer), DateTime>();

        /// <summary>
        /// The columns of the user lists; the password stays out.
        /// </summary>
        private const string USER_COLUMNS = "SELECT id, guid, user_name, first_name, last_name, is_admin, is_amo_user, is_whsales_user, is_timetracking_user FROM amo_user";

        #endregion

        #region ERP lists

        public override Task<GetListOfArticleResponse> GetListOfArticle(ERPRequest request, ServerCallContext context)
        {
            GetListOfArticleResponse response = new GetListOfArticleResponse();
            response.Rows.AddRange(ReadListRows("SELECT id, guid, article_no, description, product_unit_id, supplier_id, stock_location_id, deactivated FROM erp.article ORDER BY id"));
            return Task.FromResult(response);
        }

        public override Task<GetListOfSupplierResponse> GetListOfSupplier(ERPRequest request, ServerCallContext context)
        {
            GetListOfSupplierResponse response = new GetListOfSupplierResponse();
            response.Rows.AddRange(ReadListRows("SELECT id, guid, name FROM erp.supplier ORDER BY id"));
            return Task.FromResult(response);
        }

        public override Task<GetListOfProductUnitResponse> GetListOfProductUnit(ERPRequest request, ServerCallContext context)
        {
            GetListOfProductUnitResponse response = new GetListOfProductUnitResponse();
            response.Rows.AddRange(ReadListRows("SELECT id, guid, name FROM erp.product_unit ORDER BY id"));
            return Task.FromResult(response);
        }

        public override Task<GetListOfStockLocationResponse> GetListOfStockLocation(ERPRequest request, ServerCallContext context)
        {
            GetListOfStockLocationResponse response = new GetListOfStockLocationResponse();
            response.Rows.AddRange(ReadListRows("SELECT id, guid, name FROM erp.stock_location ORDER BY id"));
            return Task.FromResult(response);
        }

        #endregion

        #region Change flags

        /// <summary>
        /// Notes that the content of the table changed now.
        /// </summary>
        public override Task<Empty> SetTableContentChanged(ERPRequest request, ServerCallContext context)
        {
            _TableChanged[request.TableName] = DateTime.Now;
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// Notes that the computer read the table now.
        /// </summary>
        public override Task<Empty> SetLastRetrieval(ERPRequest request, ServerCallContext context)
        {
            _LastRetrieval[(request.TableName, request.Computer)] = DateTime.Now;
            return Task.FromResult(new Empty());
        }

        /// <summary>
        /// True when the table changed after the computer last read it, or changed and the
        /// computer never read it.
        /// </summary>
        public override Task<IsTableContentChangedResponse> IsTableContentChanged(ERPRequest request, ServerCallContext context)
        {
            bool changed = _TableChanged.TryGetValue(request.TableName, out DateTime changedAt)
                && (!_LastRetrieval.TryGetValue((request.TableName, request.Computer), out DateTime readAt) || readAt < changedAt);
            return Task.FromResult(new IsTableContentChangedResponse { Changed = changed });
        }

        #endregion

        #region User lists

        public override Task<GetListOfUserResponse> GetListOfAMOUser(Empty request, ServerCallContext context)
        {
            return Task.FromResult(ReadUsers(USER_COLUMNS + " WHERE is_amo_user ORDER BY user_name"));
        }

        public override Task<GetListOfUserResponse> GetListOfWHSalesUser(Empty request, ServerCallContext context)
        {
            return Task.FromResult(ReadUsers(USER_COLUMNS + " WHERE is_whsales_user ORDER BY user_name"));
        }

        public override Task<GetListOfUserResponse> GetListOfTimeTrackingUser(Empty request, ServerCallContext context)
        {
            return Task.FromResult(ReadUsers(USER_COLUMNS + " WHERE is_timetracking_user ORDER BY user_name"));
        }

        public override Task<GetListOfUserResponse> GetListOfAllUser(Empty request, ServerCallContext context)
        {
            return Task.FromResult(ReadUsers(USER_COLUMNS + " ORDER BY user_name"));
        }

        private static GetListOfUserResponse ReadUsers(string sql)
        {
            GetListOfUserResponse response = new GetListOfUserResponse();
            response.Rows.AddRange(ReadListRows(sql));
            return response;
        }

        /// <summary>
        /// The rows of the query (its arguments bound to its @markers in order), each value as
        /// the connector gives it.
        /// </summary>
        private static IEnumerable<StringRow> ReadListRows(string sql, params object[] args)
        {
            return DBSession.DatabaseConnector.GetRowsAsStringList(sql, args).Select(values => new StringRow { Values = { values } });
        }

        #endregion
    }
}

using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Database;
using Fennotix.Base.Iam;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// Read-only on the client: insert and update are empty, so changes are never written.
    /// </summary>
    public class ClientTimeClockType : BasicObjectExtended
    {
        /// <summary>
        /// Database table name for this object
        /// </summary>
        public const string DATABASE_TABLE_NAME = "TT_TIMECLOCKTYPE";

        /// <summary>
        /// Name der Uhr
        /// </summary>
        public string Name { get; set; }

        public ClientTimeClockType(grpc.TimeClockType timeClockType)
        {
            // timeClockType is not null-checked, so a null message throws here.
            Guid = Guid.Parse(timeClockType.Guid);
            Name = timeClockType.Name;
        }

        public override void InsertInternal()
        {
        }

        public override void UpdateInternal()
        {
        }
    }
}

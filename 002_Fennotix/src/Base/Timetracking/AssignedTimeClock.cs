using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Iam;
using Fennotix.EMP.Personnel;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// Assigns a time clock to the given value. This value can be anything given the
    /// perfomer of the generation decises for. In order to use this generation regular
    /// expressions, it should be a lexically distinct sheet name, to distinguish from
    /// role or extra work sheets (hence the name WorkSheetValue)
    /// </summary>
    public class AssignedTimeClock(string WorkSheetValue, ClientTimeClock TimeClock)
    {
        /// <summary>
        /// This value can be anything given the
        /// perfomer of the generation decises for. In order to use this generation regular
        /// expressions, it should be a lexically distinct sheet name, to distinguish from
        /// role or extra work sheets (hence the name WorkSheetValue)
        /// </summary>
        /// <returns></returns>
        public string WorkSheetValue { get; set; } = WorkSheetValue;

        /// <summary>
        /// TimeClock to assign to WorkSheetValue
        /// </summary>
        public ClientTimeClock TimeClock { get; set; } = TimeClock;

        /// <summary>
        /// The null-forgiving operator hides a null result: an unknown id gives an assignment whose
        /// TimeClock is null.
        /// </summary>
        public AssignedTimeClock(string WorkSheetValue, Guid TimeClockGuid) : this(WorkSheetValue, ClientTimeClock.GetByGuid(TimeClockGuid)!) { }
    }
}

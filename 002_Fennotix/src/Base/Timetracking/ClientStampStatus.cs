namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// The stamp states ClientDay asks for, as ints: the values of ClientStamp.STAMP_STATUS_ENUM.
    /// </summary>
    public static class ClientStampStatus
    {
        public const int StampIn = (int)ClientStamp.STAMP_STATUS_ENUM.ARRIVES;
        public const int BreakBegin = (int)ClientStamp.STAMP_STATUS_ENUM.BREAK_BEGIN;
        public const int BreakEnd = (int)ClientStamp.STAMP_STATUS_ENUM.BREAK_END;
        public const int TemporaryLeaveBegin = (int)ClientStamp.STAMP_STATUS_ENUM.ABSENCE_BEGIN;
        public const int TemporaryLeaveEnd = (int)ClientStamp.STAMP_STATUS_ENUM.ABSENCE_END;
        public const int StampOut = (int)ClientStamp.STAMP_STATUS_ENUM.LEAVES;
    }

    /// <summary>
    /// A day's status while it is worked on in a list (ClientDay.TempStatus).
    /// </summary>
    public enum ClientDayStatusEnum
    {
        None = 0,
    }
}

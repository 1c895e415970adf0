namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A stamp of an employee on a day (table stamp). Status is ClientStamp.STAMP_STATUS_ENUM;
    /// an empty assignment or time clock is Guid.Empty.
    /// </summary>
    public partial class Stamp
    {
        public Guid Guid { get; set; }

        public Guid DayId { get; set; }

        public Guid AssignmentId { get; set; }

        public Guid TimeClockId { get; set; }

        public Guid EmployeeId { get; set; }

        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime StampTime { get; set; }

        public int Status { get; set; }
    }
}

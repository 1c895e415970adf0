namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A time clock: a terminal, a tablet or the software itself (table time_clock).
    /// </summary>
    public partial class TimeClock
    {
        public Guid Guid { get; set; }

        public Guid TimeClockTypeId { get; set; }

        public string? IpAddress { get; set; }

        public int Port { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// The clock's time zone in whole hours from UTC.
        /// </summary>
        public int UtcTimezone { get; set; }

        public string? Name { get; set; }

        public string? AndroidId { get; set; }
    }

    /// <summary>
    /// A kind of time clock (table time_clock_type).
    /// </summary>
    public partial class TimeClockType
    {
        public Guid Guid { get; set; }

        public string? Name { get; set; }
    }
}

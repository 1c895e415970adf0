namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A work-time model (table work_time_model). Target, break and balance are minutes;
    /// Weekdays is the ENUM_WTM_WEEKDAYS bit mask.
    /// </summary>
    public partial class WorkTimeModel
    {
        public Guid Guid { get; set; }

        public string? NameDe { get; set; }

        public string? NameEn { get; set; }

        public int WorkTimeTarget { get; set; }

        public int BreakTime { get; set; }

        public bool OvertimeEligible { get; set; }

        public int MaxBalance { get; set; }

        public DateTime? CoreWorkTimeBegin { get; set; }

        public DateTime? CoreWorkTimeEnd { get; set; }

        public int Weekdays { get; set; }
    }
}

namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A day of an employee (table day); its stamps refer to it by DayId.
    /// </summary>
    public partial class Day
    {
        public Guid Guid { get; set; }

        public Guid EmployeeId { get; set; }

        public Guid DayTypeId { get; set; }

        public Guid WorkTimeModelId { get; set; }

        public bool Active { get; set; }

        public DateTime? PlannedWorkBegin { get; set; }

        public DateTime? PlannedWorkEnd { get; set; }

        public DateOnly Date { get; set; }

        /// <summary>
        /// True once the day's balance has been counted into the employee's WorkTimeBalance.
        /// </summary>
        public bool WorkTimeBalanceCalced { get; set; }
    }
}

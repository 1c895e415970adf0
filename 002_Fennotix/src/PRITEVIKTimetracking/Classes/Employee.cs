namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// An employee of the time tracking (table employee).
    /// </summary>
    public partial class Employee
    {
        public Guid Guid { get; set; }

        public string StampCardNumber { get; set; }

        public string Telephone { get; set; }

        public bool IsTrainee { get; set; }

        public Guid WorkTimeModelId { get; set; }

        public int VacDays { get; set; }

        public int VacDaysPerYear { get; set; }

        public int TimeFromTerminal { get; set; }

        public int WorkTimeBalance { get; set; }

        /// <summary>
        /// The AMOffice user linked to the employee; Guid.Empty when there is none.
        /// </summary>
        public Guid PritevikUserId { get; set; }

        public DateOnly HiringDate { get; set; }

        public DateOnly? ReleasedDate { get; set; }

        public DateOnly? BirthDate { get; set; }

        public string HiredAs { get; set; }

        public int SalaryType { get; set; }

        public bool Released { get; set; }

        public string? RemainingVacationPerYear { get; set; }

        public DateOnly? VacationExpiryDate { get; set; }

        /// <summary>
        /// The groups the employee belongs to (table join_employee_group).
        /// </summary>
        public virtual ICollection<EmployeeGroup> Groups { get; set; } = new List<EmployeeGroup>();
    }
}

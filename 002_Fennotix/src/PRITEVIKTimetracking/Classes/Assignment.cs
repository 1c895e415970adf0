namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// An assignment an employee works on (table assignment).
    /// </summary>
    public partial class Assignment
    {
        public Guid Guid { get; set; }

        public string? NameDe { get; set; }

        public string? NameEn { get; set; }

        public bool Active { get; set; }
    }

    /// <summary>
    /// An assignment worked on a day (table join_assignment_day).
    /// </summary>
    public partial class JoinAssignmentDay
    {
        public Guid AssignmentId { get; set; }

        public Guid DayId { get; set; }
    }
}

namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A group of employees (table employee_group).
    /// </summary>
    public partial class EmployeeGroup
    {
        public Guid Guid { get; set; }

        public string? Name { get; set; }
    }
}

/*
 * Maps the time-tracking entities onto a PostgreSQL database through Entity Framework Core and
 * Npgsql. OnConfiguring takes its connection string from DBConnectionSettings and applies the
 * snake_case naming convention. OnModelCreating then sets table names and keys explicitly.
 */
using AMOfficeClassLibrary.ConnectionSettings;
using Microsoft.EntityFrameworkCore;

namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// The time-tracking tables of the AMOffice database. Table and column names are the
    /// snake_case forms of the class and property names.
    /// </summary>
    public partial class timetrackingContext : DbContext
    {
        public virtual DbSet<Employee> Employees { get; set; }

        public virtual DbSet<EmployeeGroup> EmployeeGroups { get; set; }

        public virtual DbSet<Day> Days { get; set; }

        public virtual DbSet<DayType> DayTypes { get; set; }

        public virtual DbSet<Stamp> Stamps { get; set; }

        public virtual DbSet<Assignment> Assignments { get; set; }

        public virtual DbSet<JoinAssignmentDay> JoinAssignmentDays { get; set; }

        public virtual DbSet<CustomHoliday> CustomHolidays { get; set; }

        public virtual DbSet<SystemSetting> SystemSettings { get; set; }

        public virtual DbSet<TimeClock> TimeClocks { get; set; }

        public virtual DbSet<TimeClockType> TimeClockTypes { get; set; }

        public virtual DbSet<WorkTimeModel> WorkTimeModels { get; set; }

        public virtual DbSet<User> Users { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Runs whenever a context is configured, so each new context reads the connection
            // string from DBConnectionSettings.
            optionsBuilder.UseNpgsql(DBConnectionSettings.GetConnectionString()).UseSnakeCaseNamingConvention();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Employee>(entity =>
            {
                entity.ToTable("employee");
                // Employees and groups, like most entities here, are keyed by their Guid property
                // rather than by an integer id.
                entity.HasKey(e => e.Guid);
                // The many-to-many link between employees and groups is stored in
                // join_employee_group, with the columns employee_id and employee_group_id. The
                // bare WithMany() gives EmployeeGroup no navigation back to its employees.
                entity.HasMany(e => e.Groups).WithMany().UsingEntity(
                    "join_employee_group",
                    r => r.HasOne(typeof(EmployeeGroup)).WithMany().HasForeignKey("employee_group_id"),
                    l => l.HasOne(typeof(Employee)).WithMany().HasForeignKey("employee_id"));
            });
            modelBuilder.Entity<EmployeeGroup>(entity =>
            {
                entity.ToTable("employee_group");
                entity.HasKey(e => e.Guid);
            });
            modelBuilder.Entity<Day>().ToTable("day").HasKey(e => e.Guid);
            modelBuilder.Entity<DayType>().ToTable("day_type").HasKey(e => e.Guid);
            modelBuilder.Entity<Stamp>().ToTable("stamp").HasKey(e => e.Guid);
            modelBuilder.Entity<Assignment>().ToTable("assignment").HasKey(e => e.Guid);
            // This join table has no guid of its own; the pair of AssignmentId and DayId is its
            // key.
            modelBuilder.Entity<JoinAssignmentDay>().ToTable("join_assignment_day").HasKey(e => new { e.AssignmentId, e.DayId });
            modelBuilder.Entity<CustomHoliday>().ToTable("custom_holiday").HasKey(e => e.Guid);
            // The table name system_settings is given explicitly, so it does not follow the
            // singular entity name.
            modelBuilder.Entity<SystemSetting>().ToTable("system_settings").HasKey(e => e.Guid);
            modelBuilder.Entity<TimeClock>().ToTable("time_clock").HasKey(e => e.Guid);
            modelBuilder.Entity<TimeClockType>().ToTable("time_clock_type").HasKey(e => e.Guid);
            modelBuilder.Entity<WorkTimeModel>().ToTable("work_time_model").HasKey(e => e.Guid);
            // Users live in amo_user and are keyed by Id, unlike the other entities, which are
            // keyed by Guid.
            modelBuilder.Entity<User>().ToTable("amo_user").HasKey(e => e.Id);
        }
    }
}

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

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseNpgsql(DBConnectionSettings.GetConnectionString()).UseSnakeCaseNamingConvention();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Employee>(entity =>
            {
                entity.ToTable("employee");
                entity.HasKey(e => e.Guid);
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
        }
    }
}

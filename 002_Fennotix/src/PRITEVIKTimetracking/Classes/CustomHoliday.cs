namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A holiday of the company's own (table custom_holiday).
    /// </summary>
    public partial class CustomHoliday
    {
        public Guid Guid { get; set; }

        public string? NameDe { get; set; }

        public string? NameEn { get; set; }

        public DateOnly Date { get; set; }
    }
}

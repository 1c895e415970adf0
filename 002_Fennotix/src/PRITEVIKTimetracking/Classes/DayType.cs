namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// A type of day (table day_type); the fixed ones are AMOfficeShared.Constants.GUID_DAY_TYPE_*.
    /// </summary>
    public partial class DayType
    {
        public Guid Guid { get; set; }

        public string? NameDe { get; set; }

        public string? NameEn { get; set; }

        public string? DescriptionDe { get; set; }

        public string? DescriptionEn { get; set; }

        public int OrderBy { get; set; }

        public string? ShortcutDe { get; set; }

        public string? ShortcutEn { get; set; }
    }
}

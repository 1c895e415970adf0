namespace PRITEVIKTimetracking.Classes
{
    /// <summary>
    /// The settings of the time tracking (table system_settings, one row).
    /// </summary>
    public partial class SystemSetting
    {
        public Guid Guid { get; set; }

        public bool SetBrueckentageAutomatically { get; set; }

        public bool BrueckentageAsCompanyVac { get; set; }

        public bool CompanyVacAsUserVac { get; set; }

        /// <summary>
        /// Whole hours, as the UtcTimezone of a time clock.
        /// </summary>
        public int SystemUtcTimezone { get; set; }

        public DateTime? HolidaysExpireAt { get; set; }

        public bool ShowFiredEmployees { get; set; }

        public bool DisableStampingInSoftware { get; set; }

        public bool UseQrCodeForStamping { get; set; }
    }
}

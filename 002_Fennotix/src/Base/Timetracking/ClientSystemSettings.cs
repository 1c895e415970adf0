/*
 * Holds the system-wide timetracking settings as a client object and maps them to and from the
 * grpc SystemSettings message. One constructor copies a received message field by field, and the
 * other fills fallback values when no settings exist. ToServiceObject builds the outgoing message,
 * which both InsertInternal and UpdateInternal send through WriteSettings.
 */
using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Iam;

using Google.Protobuf.WellKnownTypes;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    public class ClientSystemSettings : BasicObjectExtended
    {
        /// <summary>
        /// Database table name for this object
        /// </summary>
        public const string DATABASE_TABLE_NAME = "systemsettings";

        /// <summary>
        /// These settings are plain auto-properties, so unlike the time clock properties, changing
        /// them does not call DataChange.
        /// </summary>
        public bool SetBrueckentageAutomatically { get; set; }

        public bool BrueckentageAsCompanyVac { get; set; }

        public bool CompanyVacAsUserVac { get; set; }

        public int SystemUtcTimezone { get; set; }

        public DateOnly HolidaysExpireAt { get; set; }

        public bool ShowFiredEmployees { get; set; }

        public bool DisableStampingInSoftware { get; set; }

        public bool UseQRCodeForStamping { get; set; }

        /// <summary>
        /// Ctor from rpc message
        /// </summary>
        /// <param name="settings"></param>
        public ClientSystemSettings(grpc.SystemSettings settings)
        {
            // A null message leaves every property at its type default. Guid then stays Guid.Empty
            // and HolidaysExpireAt gets DateOnly's default, not the fallback values of the
            // parameterless constructor.
            if (settings == null)
            {
                return;
            }

            Guid = Guid.Parse(settings.Guid);
            SetBrueckentageAutomatically = settings.SetBrueckentageAutomatically;
            BrueckentageAsCompanyVac = settings.BrueckentageAsCompanyVac;
            CompanyVacAsUserVac = settings.CompanyVacAsUserVac;
            SystemUtcTimezone = settings.SystemUtcTimezone;
            // Timestamp.ToDateTime yields a UTC DateTime and only its date part is kept. This
            // matches the midnight UTC timestamp that ToServiceObject writes, so the date
            // round-trips unchanged.
            HolidaysExpireAt = DateOnly.FromDateTime(settings.HolidaysExpireAt.ToDateTime());
            ShowFiredEmployees = settings.ShowFiredEmployees;
            DisableStampingInSoftware = settings.DisableStampingInSoftware;
            UseQRCodeForStamping = settings.UseQrCodeForStamping;
        }

        /// <summary>
        /// Default Nullstellung wenn kein setting vorhanden
        /// </summary>
        public ClientSystemSettings()
        {
            Guid = Guid.Empty;
            SetBrueckentageAutomatically = false;
            BrueckentageAsCompanyVac = false;
            // Among the fallback flags, only CompanyVacAsUserVac starts as true.
            CompanyVacAsUserVac = true;
            SystemUtcTimezone = 0;
            HolidaysExpireAt = new DateOnly(2000, 3, 31);
            ShowFiredEmployees = false;
            DisableStampingInSoftware = false;
            UseQRCodeForStamping = false;
        }

        private grpc.SystemSettings ToServiceObject()
        {
            grpc.SystemSettings settingsServiceObject = new()
            {
                Guid = Guid.ToString(),
                SetBrueckentageAutomatically = SetBrueckentageAutomatically,
                BrueckentageAsCompanyVac = BrueckentageAsCompanyVac,
                CompanyVacAsUserVac = CompanyVacAsUserVac,
                SystemUtcTimezone = SystemUtcTimezone,
                HolidaysExpireAt = HolidaysExpireAt.ToDateTime(new TimeOnly(), DateTimeKind.Utc).ToTimestamp(),
                ShowFiredEmployees = ShowFiredEmployees,
                DisableStampingInSoftware = DisableStampingInSoftware,
                UseQrCodeForStamping = UseQRCodeForStamping,
            };

            return settingsServiceObject;
        }

        public override void InsertInternal()
        {
            // Insert and update both go through the same WriteSettings call.
            UpdateInternal();
        }

        public override void UpdateInternal()
        {
            Session.NetworkClient.WriteSettings(ToServiceObject());
        }
    }
}

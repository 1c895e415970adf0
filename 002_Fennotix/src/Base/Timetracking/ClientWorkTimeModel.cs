using AMOfficeShared.Base.BasicObjects;
using AMOfficeShared.Enums;

using Fennotix.Base.Database;
using Fennotix.Base.Iam;

using Google.Protobuf.WellKnownTypes;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    public class ClientWorkTimeModel : BasicObjectExtended
    {
        public static Guid DEFAULT_WTM_MODEL = new("cf514b37-2be6-4888-9cec-2830e31b8b15");

        /// <summary>
        /// Database table name for this object
        /// </summary>
        public const string DATABASE_TABLE_NAME = "TT_WORK_TIME_MODEL";

        private string nameDe;
        private string nameEn;

        private int workTimeTarget;
        private int breakTime;
        private int weekDays;

        private DateTime coreWorkTimeBegin;
        private DateTime coreWorkTimeEnd;

        private int maxBalance;
        private bool overtimeEligible;

        /// <summary>
        /// Kept alongside the minute ints: each setter sets both, and ToServiceObject sends these spans.
        /// </summary>
        private System.TimeSpan workTimeTargetAsTimeSpan;
        private System.TimeSpan breakTimeAsTimeSpan;

        /// <summary>
        /// Human readable name of the workmodel
        /// </summary>
        /// <returns></returns>
        public string NameDe
        {
            get => nameDe;
            set
            {
                nameDe = value;
                DataChange();
            }
        }

        /// <summary>
        /// Human readable name of the workmodel
        /// </summary>
        /// <returns></returns>
        public string NameEn
        {
            get => nameEn;
            set
            {
                nameEn = value;
                DataChange();
            }
        }

        /// <summary>
        /// Soll-Arbeitszeit für einen Mitarbeiter in Minuten
        /// </summary>
        public int WorkTimeTarget
        {
            get => workTimeTarget;
            set
            {
                workTimeTarget = value;
                workTimeTargetAsTimeSpan = System.TimeSpan.FromMinutes(value);
                DataChange();
            }
        }

        /// <summary>
        /// Ungezwungene Pause einer Stunde pro Tag in Minuten (60 min.)
        /// Pausenzeit Soll in Minuten, bezieht sich auf volle 24 Stunden
        /// </summary>
        public int BreakTime
        {
            get => breakTime;
            set
            {
                breakTime = value;
                breakTimeAsTimeSpan = System.TimeSpan.FromMinutes(value);
                DataChange();
            }
        }

        /// <summary>
        /// Flag ob Mitarbeiter für Überstunden zugelässig ist. Wenn nicht überstundenzugelässig werden "Überstunden" wieder abgezogen
        /// d.h. nicht sonderlich bedeutend wenn wtm.MaxBalance nicht überschritten wird.
        /// </summary>
        public bool OvertimeEligible
        {
            get => overtimeEligible;
            set
            {
                overtimeEligible = value;
                DataChange();
            }
        }

        /// <summary>
        /// Maximal zugelässiges Zeitkonto für zb. ältere, teilzeitbeschäftigte Personen
        /// </summary>
        public int MaxBalance
        {
            get => maxBalance;
            set
            {
                maxBalance = value;
                DataChange();
            }
        }

        /// <summary>
        /// CoreWorkTime Kernarbeitszeit in Uhrzeit Beginn (basierend auf 1.1.0001 0:00Uhr)
        /// </summary>
        public DateTime CoreWorkTimeBegin
        {
            get => coreWorkTimeBegin;
            set
            {
                coreWorkTimeBegin = value;
                DataChange();
            }
        }

        /// <summary>
        /// CoreWorkTime Kernarbeitszeit in Uhrzeit Ende (basierend auf 1.1.0001 0:00Uhr)
        /// </summary>
        public DateTime CoreWorkTimeEnd
        {
            get => coreWorkTimeEnd;
            set
            {
                coreWorkTimeEnd = value;
                DataChange();
            }
        }

        /// <summary>
        /// WeekDays Ist die Summe von verschiedenen "Tagen", an denen gearbeitet wird. Siehe auch Enum im Backend: wtm.Weekdays
        /// Arbeitstage (Montag-Sonntag) EIN/AUS als Bitmask (wie Dateisystemrechten) AUS = 0, EIN = 1
        ///              Sonntag 0100 0000 => 64
        ///              Samstag 0010 0000 => 32
        ///              Freitag 0001 0000 => 16
        ///             Donnerstag 0000 1000 =>  8
        ///              Mittwoch  0000 0100 =>  4
        ///              Dienstag  0000 0010 =>  2
        ///                 Montag 0000 0001 =>  1
        ///             Montag bis Freitag   =>  31
        /// </summary>
        public int WeekDays
        {
            get => weekDays;
            set
            {
                weekDays = value;
                DataChange();
            }
        }

        /// <summary>
        /// Soll-Arbeitszeit für einen Mitarbeiter
        /// </summary>
        public TimeSpan WorkTimeTargetAsTimeSpan
        {
            get => workTimeTargetAsTimeSpan;
            set
            {
                workTimeTargetAsTimeSpan = value;
                workTimeTarget = (int)value.TotalMinutes;
                DataChange();
            }
        }

        /// <summary>
        /// Pausenzeit Soll, bezieht sich auf volle 24 Stunden
        /// </summary>
        public TimeSpan BreakTimeAsTimeSpan
        {
            get => breakTimeAsTimeSpan;
            set
            {
                breakTimeAsTimeSpan = value;
                breakTime = (int)value.TotalMinutes;
                DataChange();
            }
        }

        /// <summary>
        /// WorkingHours sind dann aktiv, wenn eine Zeitangabe für Beginn/Ende der Arbeitszeit gegeben ist
        /// Ist kein Kernarbeitszeitende dann ist Zeitzone ausgewählt
        /// </summary>
        /// <returns></returns>
        public bool HasCoreWorkTimes => (CoreWorkTimeBegin > DateTime.MinValue || CoreWorkTimeEnd > DateTime.MinValue);

        /// <summary>
        /// Returns localized name
        /// </summary>
        /// <returns></returns>
        public string LocalizedName
        {
            get
            {
                if (Session.Language == Language.de)
                {
                    return NameDe;
                }

                return NameEn;
            }
        }

        /// <summary>
        /// Create a Work Model Object from a received Work Model serviceo object
        /// </summary>
        /// <param name="workTimeModel"></param>
        public ClientWorkTimeModel(grpc.WorkTimeModel workTimeModel)
        {
            Guid = Guid.Parse(workTimeModel.Guid);
            NameDe = workTimeModel.NameDe;
            NameEn = workTimeModel.NameEn;
            WorkTimeTarget = workTimeModel.WorkTimeTarget;
            // Minutes as stored, e.g. 480 becomes 8 hours.
            WorkTimeTargetAsTimeSpan = System.TimeSpan.FromMinutes(workTimeModel.WorkTimeTarget);
            BreakTime = workTimeModel.BreakTime;
            BreakTimeAsTimeSpan = System.TimeSpan.FromMinutes(workTimeModel.BreakTime);
            OvertimeEligible = workTimeModel.OvertimeEligible;
            MaxBalance = workTimeModel.MaxBalance;
            // A default Timestamp (seconds 0, nanos 0) also means unset, so the field keeps its
            // current value.
            if (workTimeModel.CoreWorkTimeBegin != null && workTimeModel.CoreWorkTimeBegin != new Timestamp())
            {
                CoreWorkTimeBegin = workTimeModel.CoreWorkTimeBegin.ToDateTime();
            }
            if (workTimeModel.CoreWorkTimeEnd != null && workTimeModel.CoreWorkTimeEnd != new Timestamp())
            {
                CoreWorkTimeEnd = workTimeModel.CoreWorkTimeEnd.ToDateTime();
            }

            WeekDays = workTimeModel.Weekdays;
        }

        public ClientWorkTimeModel()
        {
            Guid = Guid.Empty;
            NameDe = string.Empty;
            NameEn = string.Empty;
            // -1 marks a value not yet set.
            WorkTimeTarget = -1;
            BreakTime = -1;
            OvertimeEligible = false;
            MaxBalance = -1;

            CoreWorkTimeBegin = DateTime.MinValue;
            CoreWorkTimeEnd = DateTime.MinValue;
            WeekDays = 0;
        }

        /// <summary>
        /// Return true if day is a working day, false otherwise
        /// </summary>
        /// <param name="dayNumber">What day you want to check (0 = Monday, ...)</param>
        public bool IsWorkingDay(int dayNumber)
        {
            switch (dayNumber)
            {
                case 0:
                    // Each case tests one bit; with mask 31 (Monday to Friday) days 0 to 4 give
                    // true and 5 and 6 false.
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmMon) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmMon;

                case 1:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmTue) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmTue;

                case 2:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmWed) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmWed;

                case 3:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmThu) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmThu;

                case 4:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmFri) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmFri;

                case 5:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmSat) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmSat;

                case 6:
                    return (WeekDays & (int)grpc.ENUM_WTM_WEEKDAYS.WtmSun) == (int)grpc.ENUM_WTM_WEEKDAYS.WtmSun;

                default:
                    return false;
            }
        }

        private grpc.WorkTimeModel ToServiceObject()
        {
            grpc.WorkTimeModel wmServiceObject = new()
            {
                Guid = Guid.ToString(),
                NameDe = this.NameDe,
                NameEn = this.NameEn,
                WorkTimeTarget = (int)WorkTimeTargetAsTimeSpan.TotalMinutes,
                BreakTime = (int)BreakTimeAsTimeSpan.TotalMinutes,
                OvertimeEligible = OvertimeEligible,
                MaxBalance = MaxBalance,
                Weekdays = WeekDays,
            };

            if (CoreWorkTimeBegin > DateTime.MinValue)
            {
                // SpecifyKind keeps the clock time unchanged, so 08:00 on 0001-01-01 is stored as
                // 08:00 UTC without conversion.
                wmServiceObject.CoreWorkTimeBegin = Timestamp.FromDateTime(DateTime.SpecifyKind(CoreWorkTimeBegin, DateTimeKind.Utc));
            }

            if (CoreWorkTimeEnd > DateTime.MinValue)
            {
                wmServiceObject.CoreWorkTimeEnd = Timestamp.FromDateTime(DateTime.SpecifyKind(CoreWorkTimeEnd, DateTimeKind.Utc));
            }

            return wmServiceObject;
        }

        #region Backend Interaction

        public override void InsertInternal()
        {
            UpdateInternal();
        }

        public override void UpdateInternal()
        {
            Session.NetworkClient.WriteWorkTimeModel(ToServiceObject());
        }

        protected override void DeleteInternal()
        {
            Session.NetworkClient.DeleteWorkTimeModel(Guid);

            //Clear recent items
            RecentlyOpenedItems.DeleteItem(DATABASE_TABLE_NAME.Replace("TT_", ""), Guid);
        }

        #endregion
    }
}

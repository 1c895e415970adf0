/*
 * Decides whether a position's maintenance interval is due, within its margin or past its warning
 * limit, and stores the interval with its last performance. Every maturity property first checks
 * IsComputable and then takes one of two paths. Calendar intervals compare DueDate with Today,
 * built from the last performance's date. All other intervals compare CurrentValue with DueValue,
 * both read through ValueOf in the interval's unit. The last performance is an owned OperationTime
 * whose changes mark this object as changed. Saving writes it before this row so its id can be
 * referenced, and deleting removes both rows.
 */
using System.Globalization;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.AMOffice.Base.Aircraft;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// A maintenance interval of a position (table MaintenanceInterval): a task due every so many
    /// hours, landings, cycles, counter units, days, months or years after its last performance,
    /// the first time at IntervalBegin when it has none. Its maturity is the last performance plus
    /// the interval; the margin (tolerance, in the
    /// interval's unit, in days for calendar intervals) may be used up after the maturity. The
    /// warning starts the warning limit before the maturity: the aircraft's warning-limit times,
    /// and for calendar intervals its FixedDateWarnLimit in days. All is measured against the
    /// acquisition data: the aircraft's current operation time and the acquisition date.
    /// </summary>
    public partial class MaintenanceInterval
    {
        #region Fields

        private float _Margin;
        private string _Description = "";
        private string _WorkReportAction = "";
        private bool _PerformedAndDisabled;
        private bool _CriticalTask;
        private OperationTime _LastPerformance;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the parameterless constructor, then attaches the acquisition data that every
        /// maturity check reads the current operation time, date and warning limits from.
        /// </summary>
        public MaintenanceInterval(AircraftAcquisitionData acquisitionData, string positionName) : this()
        {
            AcquisitionData = acquisitionData;
            PositionName = positionName;
        }

        #endregion

        #region Properties

        public string GetSelectString
        {
            // The column order here is the cell order LoadFromArray reads, so index 11 is
            // IntervalBegin; adding or moving a column means changing both.
            get { return "SELECT id, guid, AircraftPositionId, Type, IntervalValue, Margin, Description, LastPerformanceId, PerformedAndDisabled, CriticalTask, WorkReportAction, IntervalBegin FROM MaintenanceInterval"; }
        }

        public AircraftAcquisitionData AcquisitionData { get; set; }

        public string PositionName { get; set; } = "";

        public int PositionId { get; set; }

        /// <summary>
        /// The length of the interval in its unit (hours, landings, cycles, counter units, days,
        /// months or years).
        /// </summary>
        public float Interval
        {
            get { return _Interval; }
            set
            {
                _Interval = value;
                DataChange();
            }
        }

        /// <summary>
        /// Where the first maturity lies while the interval has no last performance (0: one
        /// interval from zero).
        /// </summary>
        public float IntervalBegin
        {
            get { return _IntervalBegin; }
            set
            {
                _IntervalBegin = value;
                DataChange();
            }
        }

        public float Margin
        {
            get { return _Margin; }
            set
            {
                _Margin = value;
                DataChange();
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                DataChange();
            }
        }

        public string WorkReportAction
        {
            get { return _WorkReportAction; }
            set
            {
                _WorkReportAction = value;
                DataChange();
            }
        }

        public bool WorkReportActionExists
        {
            // A description made only of spaces counts as no action.
            get { return !string.IsNullOrWhiteSpace(_WorkReportAction); }
        }

        public bool PerformedAndDisabled
        {
            get { return _PerformedAndDisabled; }
            set
            {
                _PerformedAndDisabled = value;
                DataChange();
            }
        }

        public bool CriticalTask
        {
            get { return _CriticalTask; }
            set
            {
                _CriticalTask = value;
                DataChange();
            }
        }

        public OperationTime LastPerformance
        {
            get
            {
                // Created on first read so callers never get null. The new object is subscribed to
                // DataChange, so editing its times marks this interval as changed too.
                if (_LastPerformance == null)
                {
                    _LastPerformance = new OperationTime();
                    _LastPerformance.DataHasChanged += DataChange;
                }
                return _LastPerformance;
            }
            set
            {
                // Unsubscribes the old object first, so later edits to it no longer mark this
                // interval as changed.
                if (_LastPerformance != null)
                    _LastPerformance.DataHasChanged -= DataChange;
                _LastPerformance = null;
                // Assigning null leaves the field empty, and the next read creates a fresh, empty
                // operation time.
                if (value != null)
                {
                    _LastPerformance = value;
                    _LastPerformance.DataHasChanged += DataChange;
                }
                DataChange();
            }
        }

        public override bool DataChanged
        {
            // Reading this creates an empty last performance if none exists, so it never throws on
            // a missing one.
            get { return _DataChanged || LastPerformance.DataChanged; }
        }

        public bool IsDateRelated
        {
            // Only these three types use the date path. All other types are measured through
            // ValueOf.
            get { return _Type == (int)IntervalTypes.DAYS || _Type == (int)IntervalTypes.MONTHS || _Type == (int)IntervalTypes.YEARS; }
        }

        #endregion

        #region Maturity

        /// <summary>
        /// True when the maturity can be computed: the interval is active, has a length and
        /// acquisition data, and a calendar interval has a valid date of last performance.
        /// </summary>
        private bool IsComputable
        {
            get
            {
                // A calendar interval without a valid last-performance date is never computable:
                // DueDate is built from that date, and IntervalBegin is not used for it.
                return !_PerformedAndDisabled && _Interval > 0 && AcquisitionData != null && AcquisitionData.OperationTime != null
                    && (!IsDateRelated || GlobalFunctions.IsValidDate(LastPerformance.Dated));
            }
        }

        /// <summary>
        /// The value of the interval's unit in the operation time (hours with minutes as fraction).
        /// </summary>
        private float ValueOf(OperationTime time)
        {
            // Hours become decimal hours, so 1250 h 30 min gives 1250.5. The calendar types fall
            // to the default and give 0, but they never reach this method through the maturity
            // checks.
            switch ((IntervalTypes)_Type)
            {
                case IntervalTypes.HOURS: return time.Hours + time.Minutes / 60f;
                case IntervalTypes.LANDINGS: return time.Landings;
                case IntervalTypes.CYCLES1: return time.Cycles1;
                case IntervalTypes.CYCLES2: return time.Cycles2;
                case IntervalTypes.CYCLES3: return time.Cycles3;
                case IntervalTypes.CYCLES4: return time.Cycles4;
                case IntervalTypes.COUNTER1: return time.Counter1;
                case IntervalTypes.COUNTER2: return time.Counter2;
                case IntervalTypes.COUNTER3: return time.Counter3;
                case IntervalTypes.COUNTER4: return time.Counter4;
                default: return 0;
            }
        }

        private float WarningLimitValue
        {
            get
            {
                OperationTimeInterval limit = AcquisitionData.WarningLimit;
                // Without a warning limit the value is 0, so the warning starts only at the
                // maturity itself.
                return limit == null ? 0 : ValueOf(limit.ToOperationTime());
            }
        }

        private float DueValue
        {
            // With a last performance set (a date alone counts), the due value is its value plus
            // the interval. Otherwise IntervalBegin is used when it is positive. Example for 100
            // h: no performance and IntervalBegin 50 gives 50; IntervalBegin 0 gives 0 + 100 =
            // 100.
            get { return LastPerformance.IsSet() || _IntervalBegin <= 0 ? ValueOf(LastPerformance) + _Interval : _IntervalBegin; }
        }

        private float CurrentValue
        {
            get { return ValueOf(AcquisitionData.OperationTime); }
        }

        private DateTime DueDate
        {
            get
            {
                // The time of day is dropped so comparisons with Today work in whole days.
                DateTime last = LastPerformance.Dated.Date;
                switch ((IntervalTypes)_Type)
                {
                    // The cast truncates, so an interval of 1.5 months adds one month.
                    case IntervalTypes.MONTHS: return last.AddMonths((int)_Interval);
                    case IntervalTypes.YEARS: return last.AddYears((int)_Interval);
                    // DAYS is the only calendar type left here, since IsComputable admits only
                    // calendar types on this path.
                    default: return last.AddDays((int)_Interval);
                }
            }
        }

        private DateTime Today
        {
            get { return AcquisitionData.AcquisitionDate.Date; }
        }

        /// <summary>
        /// The maturity is reached: at or past the maturity, and past the margin when there is one.
        /// </summary>
        public bool MaturityExceeded
        {
            get
            {
                // Returns false for anything not computable, so a disabled or incomplete interval
                // never shows as due.
                if (!IsComputable)
                    return false;
                // With a margin, the maturity counts as exceeded only after the last day of the
                // margin. For a due date of the 10th and a margin of 5, that is from the 16th.
                if (IsDateRelated)
                    return Today >= DueDate && (_Margin <= 0 || Today > DueDate.AddDays((int)_Margin));
                // Due at 100 with a margin of 10: a current value of 105 or 110 gives false, and
                // 110.1 gives true. Without a margin it is true from 100.
                return CurrentValue >= DueValue && (_Margin <= 0 || CurrentValue > DueValue + _Margin);
            }
        }

        /// <summary>
        /// The maturity is reached but the margin is not used up yet.
        /// </summary>
        public bool MaturityExceededButInMargin
        {
            get
            {
                // Without a margin there is no in-margin state, so this stays false while
                // MaturityExceeded takes over directly.
                if (!IsComputable || _Margin <= 0)
                    return false;
                if (IsDateRelated)
                    return Today >= DueDate && Today <= DueDate.AddDays((int)_Margin);
                // Due at 100 with a margin of 10, this is true for 100 up to and including 110.
                // With a positive margin it is never true at the same time as MaturityExceeded.
                return CurrentValue >= DueValue && CurrentValue <= DueValue + _Margin;
            }
        }

        /// <summary>
        /// The warning limit before the maturity is reached; stays true once the maturity is.
        /// </summary>
        public bool WarningLimitExceeded
        {
            get
            {
                if (!IsComputable)
                    return false;
                // The date warning starts FixedDateWarnLimit days before the due date, not
                // counting the margin.
                if (IsDateRelated)
                    return Today >= DueDate.AddDays(-AcquisitionData.FixedDateWarnLimit);
                // Due at 100 with a warning limit of 20, this is true from 80 onward, and it stays
                // true after the maturity.
                return CurrentValue >= DueValue - WarningLimitValue;
            }
        }

        /// <summary>
        /// The maturity with the margin added, in the field of the interval's unit (Dated for
        /// calendar intervals); all other fields stay empty.
        /// </summary>
        public OperationTime MaturityWithMargin
        {
            get
            {
                // A non-computable interval returns an empty operation time rather than null, so
                // callers can read its fields without a check.
                OperationTime maturity = new OperationTime();
                if (!IsComputable)
                    return maturity;
                if (IsDateRelated)
                {
                    maturity.Dated = DueDate.AddDays((int)_Margin);
                    return maturity;
                }
                float due = DueValue + _Margin;
                switch ((IntervalTypes)_Type)
                {
                    case IntervalTypes.HOURS:
                        // Converts to whole minutes before splitting, so a decimal-hour value with
                        // a float rounding error does not lose a minute. Example: 1250.5 gives
                        // 75030 minutes, which is 1250 h 30 min.
                        int minutes = (int)Math.Round(due * 60);
                        maturity.Hours = minutes / 60;
                        maturity.Minutes = minutes % 60;
                        break;
                    // Landings are whole numbers, so a fractional interval or margin is truncated
                    // here.
                    case IntervalTypes.LANDINGS: maturity.Landings = (int)due; break;
                    case IntervalTypes.CYCLES1: maturity.Cycles1 = due; break;
                    case IntervalTypes.CYCLES2: maturity.Cycles2 = due; break;
                    case IntervalTypes.CYCLES3: maturity.Cycles3 = due; break;
                    case IntervalTypes.CYCLES4: maturity.Cycles4 = due; break;
                    case IntervalTypes.COUNTER1: maturity.Counter1 = due; break;
                    case IntervalTypes.COUNTER2: maturity.Counter2 = due; break;
                    case IntervalTypes.COUNTER3: maturity.Counter3 = due; break;
                    case IntervalTypes.COUNTER4: maturity.Counter4 = due; break;
                }
                return maturity;
            }
        }

        /// <summary>
        /// What remains until the maturity with margin, in the interval's unit (whole hours, days
        /// for calendar intervals); negative when past it, int.MaxValue when not computable.
        /// </summary>
        public int RemainingTime
        {
            get
            {
                // int.MaxValue stands for "not due" so that sorting by remaining time puts such
                // intervals last.
                if (!IsComputable)
                    return int.MaxValue;
                // The number of days until the end of the margin, negative once that day has
                // passed. For a due date of the 10th, a margin of 5 and today the 12th, the result
                // is 3.
                if (IsDateRelated)
                    return (DueDate.AddDays((int)_Margin) - Today).Days;
                // Rounds down. Due at 100 with a margin of 10 and a current value of 104.6 gives
                // 5; a current value of 112 gives -2.
                return (int)Math.Floor(DueValue + _Margin - CurrentValue);
            }
        }

        #endregion

        #region View

        public string ViewMaturity
        {
            get
            {
                // Returns an empty string for any interval that is not computable, so such
                // intervals display nothing.
                if (!IsComputable)
                    return string.Empty;
                OperationTime maturity = MaturityWithMargin;
                if (IsDateRelated)
                    return maturity.Dated.ToShortDateString();
                // Hours show as "1250:30 h" from the whole minutes computed by MaturityWithMargin,
                // not as a decimal.
                if (_Type == (int)IntervalTypes.HOURS)
                    return maturity.Hours + ":" + maturity.Minutes.ToString("00") + " h";
                // Uses the current culture for display. The Trim removes the trailing space when
                // Unit is empty.
                return ((DueValue + _Margin).ToString(CultureInfo.CurrentCulture) + " " + Unit).Trim();
            }
        }

        public string ViewRemainingTime
        {
            get
            {
                if (!IsComputable)
                    return string.Empty;
                // Calendar intervals always show days, because RemainingTime counts days even for
                // month and year intervals.
                return (RemainingTime.ToString(CultureInfo.CurrentCulture) + " " + (IsDateRelated ? "d" : Unit)).Trim();
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// An unsaved copy with a copy of the last performance.
        /// </summary>
        public MaintenanceInterval Clone()
        {
            // The copy gets no id or guid from this code, so saving it writes a new row. Each
            // value is assigned through its property setter, and every setter calls DataChange.
            MaintenanceInterval copy = new MaintenanceInterval(AcquisitionData, PositionName)
            {
                Type = _Type,
                Interval = _Interval,
                IntervalBegin = _IntervalBegin,
                Margin = _Margin,
                Description = _Description,
                WorkReportAction = _WorkReportAction,
                CriticalTask = _CriticalTask,
                PerformedAndDisabled = _PerformedAndDisabled,
                PositionId = PositionId
            };
            // Copies the values into the copy's own new operation time rather than sharing the
            // object, so saving the copy stores a separate performance row.
            copy.LastPerformance.CopyTimes(LastPerformance);
            copy.LastPerformance.Dated = LastPerformance.Dated;
            return copy;
        }

        #endregion

        #region Database

        /// <summary>
        /// Reads a row of GetSelectString and loads the last performance.
        /// </summary>
        public override void LoadFromArray(string[] r)
        {
            // A missing or short row is ignored and leaves the object as it was.
            if (r == null || r.Length < 12)
                return;
            // Set around the reads, and _DataChanged is cleared at the end, so a freshly loaded
            // interval counts as unchanged.
            LockDataChangeEvent = true;
            // The id is parsed strictly and throws on a bad cell. The other cells use TryParse,
            // which leaves 0, false or an empty guid when parsing fails.
            SetId(int.Parse(r[0]));
            Guid.TryParse(r[1], out Guid guid);
            Guid = guid;
            int.TryParse(r[2], out int positionId);
            PositionId = positionId;
            int.TryParse(r[3], out _Type);
            float.TryParse(r[4], out _Interval);
            float.TryParse(r[5], out _Margin);
            _Description = r[6];
            int.TryParse(r[7], out int lastPerformanceId);
            bool.TryParse(r[8], out _PerformedAndDisabled);
            bool.TryParse(r[9], out _CriticalTask);
            _WorkReportAction = r[10];
            float.TryParse(r[11], out _IntervalBegin);
            // A last performance is loaded only for a positive id. Otherwise the lazily created
            // empty one is used, and DueValue falls back to IntervalBegin.
            if (lastPerformanceId > 0)
                LastPerformance.Load(lastPerformanceId);
            LockDataChangeEvent = false;
            _DataChanged = false;
        }

        /// <summary>
        /// Insert and update both go through SaveInternal, which chooses INSERT or UPDATE from the
        /// id.
        /// </summary>
        public override void InsertInternal()
        {
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }

        protected override bool SaveInternal()
        {
            // Saved first so its id exists before being written to LastPerformanceId. A
            // performance that is still unstored is written as NULL.
            LastPerformance.Save();
            // Rows loaded with an unreadable guid, and new objects, get a fresh guid here.
            if (Guid == Guid.Empty)
                Guid = Guid.NewGuid();
            // The order of these values matches the @-parameters of both statements. The UPDATE
            // appends the id as the last value for @id.
            object[] values = { Guid, PositionId, _Type, _Interval, _Margin, _Description, LastPerformance.Id > 0 ? LastPerformance.Id : null, _PerformedAndDisabled, _CriticalTask, _WorkReportAction, _IntervalBegin };
            if (Id <= 0)
            {
                SetId(Session.DatabaseConnector.GetInt(@"INSERT INTO MaintenanceInterval (guid, AircraftPositionId, Type, IntervalValue, Margin, Description, LastPerformanceId, PerformedAndDisabled, CriticalTask, WorkReportAction, IntervalBegin)
                    VALUES (@guid, @pos, @type, @value, @margin, @desc, @last, @disabled, @critical, @action, @begin)", values));
            }
            else
            {
                Session.DatabaseConnector.Exec(@"UPDATE MaintenanceInterval SET guid = @guid, AircraftPositionId = @pos, Type = @type, IntervalValue = @value, Margin = @margin, Description = @desc,
                    LastPerformanceId = @last, PerformedAndDisabled = @disabled, CriticalTask = @critical, WorkReportAction = @action, IntervalBegin = @begin WHERE id = @id", values.Append(Id).ToArray());
            }
            // Clears only this object's flag; the last performance's own flag is handled by its
            // own save.
            _DataChanged = false;
            return Id > 0;
        }

        /// <summary>
        /// Deletes this row first, then the stored last-performance row, which belongs only to this
        /// interval.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (Id > 0)
                Session.DatabaseConnector.Exec("DELETE FROM MaintenanceInterval WHERE id = @id", Id);
            if (LastPerformance.Id > 0)
                LastPerformance.Delete();
        }

        public override List<string> CreateExportCode(object header = null)
        {
            // The last performance's export lines come first, before the line for this interval
            // that refers to it. Numbers are written in the invariant culture.
            List<string> lines = new List<string>(LastPerformance.CreateExportCode());
            lines.Add(ExportBasicObject.FillExportCodeWithValues("MaintenanceInterval♠guid♥AircraftPositionId♥Type♥IntervalValue♥Margin♥Description♥LastPerformanceId♥PerformedAndDisabled♥CriticalTask♥WorkReportAction♠@guid♥@AircraftPositionId♥@Type♥@IntervalValue♥@Margin♥@Description♥@LastPerformanceId♥@PerformedAndDisabled♥@CriticalTask♥@WorkReportAction",
                Guid.ToEmptyString(), ExportBasicObject.GetGuidByColumnReference("MaintenanceInterval", "AircraftPositionId", PositionId, Guid), _Type.ToString(),
                _Interval.ToString(CultureInfo.InvariantCulture), _Margin.ToString(CultureInfo.InvariantCulture), _Description,
                ExportBasicObject.GetGuidByColumnReference("MaintenanceInterval", "LastPerformanceId", LastPerformance.Id, Guid),
                _PerformedAndDisabled.ToString(), _CriticalTask.ToString(), _WorkReportAction));
            return lines;
        }

        #endregion
    }
}

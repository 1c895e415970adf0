using System.Globalization;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// The operation times of an aircraft or a part on a day: hours and minutes, landings, four
    /// cycle counts and four counters. A row of table OperationTime. A change of a time raises
    /// OperationTimeChanged with the change since the last ResetLastChange.
    /// </summary>
    public class OperationTime : BasicObject
    {
        #region Delegates and events

        public delegate void OperationTimeChangedEventHandler(object sender, OperationTimeChangeEvent e);

        public delegate void DateChangedEventHandler();

        /// <summary>
        /// Raised when a time changes, while LockDataChangeEvent is not set.
        /// </summary>
        public event OperationTimeChangedEventHandler OperationTimeChanged;

        /// <summary>
        /// Raised when the date changes, while LockDateChangedEvent is not set.
        /// </summary>
        public event DateChangedEventHandler DateChanged;

        #endregion

        #region Fields

        public const string DATABASE_TABLE_NAME = "OperationTime";

        /// <summary>
        /// The 20 columns LoadFromArray reads (and VallaVo.OperationTime(string[]) too); the last
        /// one is the creator's name, "name#type" when it carries the type.
        /// </summary>
        public const string SQL_SELECT_STRING = "SELECT guid, dated, hour, minute, landings, cycle1, cycle2, cycle3, cycle4, counter1, counter2, counter3, counter4, CreatedBy, EditedBy, WasAnnualInspection, LastEditDate, CreationDate, id, CreatorName FROM OperationTime";

        private DateTime _Dated;
        private int _Hours;
        private int _Minutes;
        private int _Landings;
        private float _Cycles1;
        private float _Cycles2;
        private float _Cycles3;
        private float _Cycles4;
        private float _Counter1;
        private float _Counter2;
        private float _Counter3;
        private float _Counter4;
        private int _CreatedBy;
        private int _EditedBy;
        private bool _WasAnnualInspection;
        private int _Type;
        private DateTime _LastEditDate;
        private DateTime _CreationDate;
        private string _CreatorName = string.Empty;
        private bool _LockDateChangedEvent;

        /// <summary>
        /// The times at the last ResetLastChange; Difference is measured from them.
        /// </summary>
        private OperationTimeInterval _LastState = new OperationTimeInterval();

        #endregion

        #region Constructor

        public OperationTime()
        {
        }

        /// <summary>
        /// Loads the operation time with the id; an id of 0 or below (-1) makes a new one.
        /// </summary>
        public OperationTime(int id)
        {
            if (id > 0)
            {
                Load(id);
            }
        }

        public OperationTime(DateTime dated, int hours, int minutes, int landings, float cycles1, float cycles2, float cycles3, float cycles4, float counter1, float counter2, float counter3, float counter4)
        {
            _Dated = dated;
            _Hours = hours;
            _Minutes = minutes;
            _Landings = landings;
            _Cycles1 = cycles1;
            _Cycles2 = cycles2;
            _Cycles3 = cycles3;
            _Cycles4 = cycles4;
            _Counter1 = counter1;
            _Counter2 = counter2;
            _Counter3 = counter3;
            _Counter4 = counter4;
            ResetLastChange();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The day the times were recorded.
        /// </summary>
        public DateTime Dated
        {
            get { return _Dated; }
            set
            {
                if (_Dated == value)
                {
                    return;
                }
                _Dated = value;
                DataChange();
                if (!_LockDateChangedEvent)
                {
                    DateChanged?.Invoke();
                }
            }
        }

        public int Hours
        {
            get { return _Hours; }
            set { if (_Hours != value) { _Hours = value; TimesChanged(); } }
        }

        public int Minutes
        {
            get { return _Minutes; }
            set { if (_Minutes != value) { _Minutes = value; TimesChanged(); } }
        }

        public int Landings
        {
            get { return _Landings; }
            set { if (_Landings != value) { _Landings = value; TimesChanged(); } }
        }

        public float Cycles1
        {
            get { return _Cycles1; }
            set { if (_Cycles1 != value) { _Cycles1 = value; TimesChanged(); } }
        }

        public float Cycles2
        {
            get { return _Cycles2; }
            set { if (_Cycles2 != value) { _Cycles2 = value; TimesChanged(); } }
        }

        public float Cycles3
        {
            get { return _Cycles3; }
            set { if (_Cycles3 != value) { _Cycles3 = value; TimesChanged(); } }
        }

        public float Cycles4
        {
            get { return _Cycles4; }
            set { if (_Cycles4 != value) { _Cycles4 = value; TimesChanged(); } }
        }

        public float Counter1
        {
            get { return _Counter1; }
            set { if (_Counter1 != value) { _Counter1 = value; TimesChanged(); } }
        }

        public float Counter2
        {
            get { return _Counter2; }
            set { if (_Counter2 != value) { _Counter2 = value; TimesChanged(); } }
        }

        public float Counter3
        {
            get { return _Counter3; }
            set { if (_Counter3 != value) { _Counter3 = value; TimesChanged(); } }
        }

        public float Counter4
        {
            get { return _Counter4; }
            set { if (_Counter4 != value) { _Counter4 = value; TimesChanged(); } }
        }

        /// <summary>
        /// Id of the user who created the record.
        /// </summary>
        public int CreatedBy
        {
            get { return _CreatedBy; }
            set { _CreatedBy = value; }
        }

        /// <summary>
        /// Id of the user who last changed the record.
        /// </summary>
        public int EditedBy
        {
            get { return _EditedBy; }
            set { _EditedBy = value; }
        }

        public bool WasAnnualInspection
        {
            get { return _WasAnnualInspection; }
            set { if (_WasAnnualInspection != value) { _WasAnnualInspection = value; DataChange(); } }
        }

        /// <summary>
        /// Type of the user who created the record.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public DateTime LastEditDate
        {
            get { return _LastEditDate; }
        }

        public DateTime CreationDate
        {
            get { return _CreationDate; }
        }

        public string CreatorName
        {
            get { return _CreatorName; }
        }

        /// <summary>
        /// While true, a change of the date does not raise DateChanged.
        /// </summary>
        public bool LockDateChangedEvent
        {
            get { return _LockDateChangedEvent; }
            set { _LockDateChangedEvent = value; }
        }

        private int TotalMinutes
        {
            get { return _Hours * 60 + _Minutes; }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Compares the hours and minutes, and the landings where those are equal.
        /// </summary>
        public static bool operator <(OperationTime a, OperationTime b)
        {
            return a.TotalMinutes < b.TotalMinutes || (a.TotalMinutes == b.TotalMinutes && a._Landings < b._Landings);
        }

        public static bool operator >(OperationTime a, OperationTime b)
        {
            return b < a;
        }

        /// <summary>
        /// The span from b to a; the minutes lie between -59 and 59 with the sign of the hours.
        /// </summary>
        public static OperationTimeInterval operator -(OperationTime a, OperationTime b)
        {
            int minutes = a.TotalMinutes - b.TotalMinutes;
            OperationTimeInterval interval = new OperationTimeInterval
            {
                Hours = minutes / 60,
                Minutes = minutes % 60,
                Landings = a._Landings - b._Landings,
                Cycle1 = a._Cycles1 - b._Cycles1,
                Cycle2 = a._Cycles2 - b._Cycles2,
                Cycle3 = a._Cycles3 - b._Cycles3,
                Cycle4 = a._Cycles4 - b._Cycles4,
                Counter1 = a._Counter1 - b._Counter1,
                Counter2 = a._Counter2 - b._Counter2,
                Counter3 = a._Counter3 - b._Counter3,
                Counter4 = a._Counter4 - b._Counter4
            };
            return interval;
        }

        /// <summary>
        /// The operation time moved on by the interval: the same record (id, guid, date and
        /// listeners) with the new times, marked as changed.
        /// </summary>
        public static OperationTime operator +(OperationTime a, OperationTimeInterval b)
        {
            OperationTime result = (OperationTime)a.MemberwiseClone();
            int minutes = a.TotalMinutes + b.Hours * 60 + b.Minutes;
            result._Hours = minutes / 60;
            result._Minutes = minutes % 60;
            result._Landings = a._Landings + b.Landings;
            result._Cycles1 = a._Cycles1 + b.Cycle1;
            result._Cycles2 = a._Cycles2 + b.Cycle2;
            result._Cycles3 = a._Cycles3 + b.Cycle3;
            result._Cycles4 = a._Cycles4 + b.Cycle4;
            result._Counter1 = a._Counter1 + b.Counter1;
            result._Counter2 = a._Counter2 + b.Counter2;
            result._Counter3 = a._Counter3 + b.Counter3;
            result._Counter4 = a._Counter4 + b.Counter4;
            result._DataChanged = true;
            return result;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The change of the times since the last ResetLastChange.
        /// </summary>
        public OperationTimeInterval Difference()
        {
            return this - _LastState.ToOperationTime();
        }

        /// <summary>
        /// Makes the present times the point the next Difference is measured from.
        /// </summary>
        public void ResetLastChange()
        {
            _LastState = new OperationTimeInterval
            {
                Hours = _Hours,
                Minutes = _Minutes,
                Landings = _Landings,
                Cycle1 = _Cycles1,
                Cycle2 = _Cycles2,
                Cycle3 = _Cycles3,
                Cycle4 = _Cycles4,
                Counter1 = _Counter1,
                Counter2 = _Counter2,
                Counter3 = _Counter3,
                Counter4 = _Counter4
            };
        }

        /// <summary>
        /// Takes the times (not the date) of the other operation time.
        /// </summary>
        public void CopyTimes(OperationTime other)
        {
            Hours = other._Hours;
            Minutes = other._Minutes;
            Landings = other._Landings;
            Cycles1 = other._Cycles1;
            Cycles2 = other._Cycles2;
            Cycles3 = other._Cycles3;
            Cycles4 = other._Cycles4;
            Counter1 = other._Counter1;
            Counter2 = other._Counter2;
            Counter3 = other._Counter3;
            Counter4 = other._Counter4;
        }

        /// <summary>
        /// Clears the date and all times; the record keeps its id.
        /// </summary>
        public void ResetAll()
        {
            _Dated = DateTime.MinValue;
            _Hours = _Minutes = _Landings = 0;
            _Cycles1 = _Cycles2 = _Cycles3 = _Cycles4 = 0;
            _Counter1 = _Counter2 = _Counter3 = _Counter4 = 0;
            _WasAnnualInspection = false;
            ResetLastChange();
            DataChange();
        }

        /// <summary>
        /// True when a date or any time is set.
        /// </summary>
        public bool IsSet()
        {
            return GlobalFunctions.IsValidDate(_Dated) || TotalMinutes != 0 || _Landings != 0
                || _Cycles1 != 0 || _Cycles2 != 0 || _Cycles3 != 0 || _Cycles4 != 0
                || _Counter1 != 0 || _Counter2 != 0 || _Counter3 != 0 || _Counter4 != 0;
        }

        /// <summary>
        /// The hours and minutes as "h:mm", e.g. "1250:05".
        /// </summary>
        public string FormattedTime()
        {
            return string.Format("{0}:{1:00}", _Hours, Math.Abs(_Minutes));
        }

        private void TimesChanged()
        {
            if (LockDataChangeEvent)
            {
                return;
            }
            DataChange();
            OperationTimeChanged?.Invoke(this, new OperationTimeChangeEvent(Difference()));
        }

        #endregion

        #region Load and save

        /// <summary>
        /// Takes one row of SQL_SELECT_STRING (20 cells); a shorter row is ignored.
        /// </summary>
        public override void LoadFromArray(string[] a)
        {
            if (a == null || a.Length < 20)
            {
                return;
            }
            Guid guid;
            Guid.TryParse(a[0], out guid);
            Guid = guid;
            LoadTimes(a, 1);
            int.TryParse(a[13], out _CreatedBy);
            int.TryParse(a[14], out _EditedBy);
            bool.TryParse(a[15], out _WasAnnualInspection);
            DateTime.TryParse(a[16], out _LastEditDate);
            DateTime.TryParse(a[17], out _CreationDate);
            int.TryParse(a[18], out _Id);
            string[] creator = a[19].Split('#');
            _CreatorName = creator[0];
            if (creator.Length > 1)
            {
                int.TryParse(creator[1], out _Type);
            }
            _DataChanged = false;
        }

        /// <summary>
        /// Takes the 12 cells of an aircraft row: dated, hour, minute, landings, cycle1-4 and
        /// counter1-4.
        /// </summary>
        public void LoadFromArrayFromAircraft(string[] a)
        {
            if (a == null || a.Length < 12)
            {
                return;
            }
            LoadTimes(a, 0);
        }

        /// <summary>
        /// Reads dated, hour, minute, landings, cycle1-4 and counter1-4 from the cells that begin
        /// at the offset.
        /// </summary>
        private void LoadTimes(string[] a, int offset)
        {
            DateTime.TryParse(a[offset], out _Dated);
            int.TryParse(a[offset + 1], out _Hours);
            int.TryParse(a[offset + 2], out _Minutes);
            int.TryParse(a[offset + 3], out _Landings);
            float.TryParse(a[offset + 4], out _Cycles1);
            float.TryParse(a[offset + 5], out _Cycles2);
            float.TryParse(a[offset + 6], out _Cycles3);
            float.TryParse(a[offset + 7], out _Cycles4);
            float.TryParse(a[offset + 8], out _Counter1);
            float.TryParse(a[offset + 9], out _Counter2);
            float.TryParse(a[offset + 10], out _Counter3);
            float.TryParse(a[offset + 11], out _Counter4);
            ResetLastChange();
        }

        /// <summary>
        /// Reads the row with the id; without one the operation time counts as not stored
        /// (id -1).
        /// </summary>
        protected override void LoadInternal(int id)
        {
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = @id", id);
            if (rows.Count == 0)
            {
                _Id = -1;
                return;
            }
            LoadFromArray(rows[0]);
        }

        /// <summary>
        /// Writes a new row, created by the current user.
        /// </summary>
        public override void InsertInternal()
        {
            User user = Session.GetCurrentUser();
            _CreatedBy = user != null ? user.Id : 0;
            _CreatorName = user != null ? user.GetUserNameForDB : string.Empty;
            _CreationDate = DateTime.Now;
            _LastEditDate = _CreationDate;
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO OperationTime (guid, dated, hour, minute, landings, cycle1, cycle2, cycle3, cycle4, counter1, counter2, counter3, counter4, CreatedBy, EditedBy, WasAnnualInspection, LastEditDate, CreationDate, CreatorName) VALUES (@guid, @dated, @hour, @minute, @landings, @cycle1, @cycle2, @cycle3, @cycle4, @counter1, @counter2, @counter3, @counter4, @CreatedBy, @EditedBy, @WasAnnualInspection, @LastEditDate, @CreationDate, @CreatorName)",
                Guid, _Dated, _Hours, _Minutes, _Landings, _Cycles1, _Cycles2, _Cycles3, _Cycles4, _Counter1, _Counter2, _Counter3, _Counter4, _CreatedBy, _EditedBy, _WasAnnualInspection, _LastEditDate, _CreationDate, _CreatorName);
            _DataChanged = false;
        }

        /// <summary>
        /// Writes the times, edited by the current user.
        /// </summary>
        public override void UpdateInternal()
        {
            User user = Session.GetCurrentUser();
            if (user != null)
            {
                _EditedBy = user.Id;
            }
            _LastEditDate = DateTime.Now;
            Session.DatabaseConnector.Exec("UPDATE OperationTime SET guid = @guid, dated = @dated, hour = @hour, minute = @minute, landings = @landings, cycle1 = @cycle1, cycle2 = @cycle2, cycle3 = @cycle3, cycle4 = @cycle4, counter1 = @counter1, counter2 = @counter2, counter3 = @counter3, counter4 = @counter4, EditedBy = @EditedBy, WasAnnualInspection = @WasAnnualInspection, LastEditDate = @LastEditDate WHERE id = @id",
                Guid, _Dated, _Hours, _Minutes, _Landings, _Cycles1, _Cycles2, _Cycles3, _Cycles4, _Counter1, _Counter2, _Counter3, _Counter4, _EditedBy, _WasAnnualInspection, _LastEditDate, _Id);
            _DataChanged = false;
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM OperationTime WHERE id = @id", _Id);
        }

        public override List<string> CreateExportCode(object header = null)
        {
            return new List<string>
            {
                ExportBasicObject.FillExportCodeWithValues(DATABASE_TABLE_NAME + "♠guid♥dated♥hour♥minute♥landings♥cycle1♥cycle2♥cycle3♥cycle4♥counter1♥counter2♥counter3♥counter4♥CreatedBy♥EditedBy♥WasAnnualInspection♥LastEditDate♥CreationDate♥CreatorName♠@guid♥@dated♥@hour♥@minute♥@landings♥@cycle1♥@cycle2♥@cycle3♥@cycle4♥@counter1♥@counter2♥@counter3♥@counter4♥@CreatedBy♥@EditedBy♥@WasAnnualInspection♥@LastEditDate♥@CreationDate♥@CreatorName",
                    Guid.ToEmptyString(), _Dated.ToString(), _Hours.ToString(), _Minutes.ToString(), _Landings.ToString(),
                    _Cycles1.ToString(CultureInfo.InvariantCulture), _Cycles2.ToString(CultureInfo.InvariantCulture), _Cycles3.ToString(CultureInfo.InvariantCulture), _Cycles4.ToString(CultureInfo.InvariantCulture),
                    _Counter1.ToString(CultureInfo.InvariantCulture), _Counter2.ToString(CultureInfo.InvariantCulture), _Counter3.ToString(CultureInfo.InvariantCulture), _Counter4.ToString(CultureInfo.InvariantCulture),
                    _CreatedBy.ToString(), _EditedBy.ToString(), _WasAnnualInspection.ToString(), _LastEditDate.ToString(), _CreationDate.ToString(), _CreatorName)
            };
        }

        #endregion
    }
}

/*
 * Persists a set of operation-time amounts as one database row and exports it. Loading goes
 * through LoadInternal, which runs SQL_SELECT_STRING for a single id and passes the row to
 * LoadFromArray. InsertInternal and UpdateInternal write every column, and DeleteInternal removes
 * the row by id, all through Session.DatabaseConnector. Each property setter calls DataChange only
 * when the value actually differs. LoadFromArray and both writes leave _DataChanged false, so a
 * freshly loaded or saved interval counts as unchanged.
 */
using System.Globalization;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// A span of operation times: hours and minutes, landings, four cycle counts and four counters,
    /// e.g. a warning limit or the change of an operation time. A row of table
    /// OperationTimeInterval.
    /// </summary>
    public class OperationTimeInterval : BasicObject
    {
        #region Fields

        public const string DATABASE_TABLE_NAME = "OperationTimeInterval";

        /// <summary>
        /// The column order here fixes the array indexes that LoadFromArray reads: index 0 is id, 1
        /// is guid, then hour through counter4 at 2 to 12.
        /// </summary>
        public const string SQL_SELECT_STRING = "SELECT id, guid, hour, minute, landings, cycle1, cycle2, cycle3, cycle4, counter1, counter2, counter3, counter4 FROM OperationTimeInterval";

        private int _Hours;
        private int _Minutes;
        private int _Landings;
        private float _Cycle1;
        private float _Cycle2;
        private float _Cycle3;
        private float _Cycle4;
        private float _Counter1;
        private float _Counter2;
        private float _Counter3;
        private float _Counter4;

        #endregion

        #region Constructor

        public OperationTimeInterval()
        {
        }

        /// <summary>
        /// Loads the interval with the id; an id of 0 or below makes a new one.
        /// </summary>
        public OperationTimeInterval(int id)
        {
            // For an id of 0 or below nothing is read, and every amount stays 0.
            if (id > 0)
            {
                Load(id);
            }
        }

        #endregion

        #region Properties

        public int Hours
        {
            get { return _Hours; }
            set { if (_Hours != value) { _Hours = value; DataChange(); } }
        }

        public int Minutes
        {
            get { return _Minutes; }
            set { if (_Minutes != value) { _Minutes = value; DataChange(); } }
        }

        public int Landings
        {
            get { return _Landings; }
            set { if (_Landings != value) { _Landings = value; DataChange(); } }
        }

        public float Cycle1
        {
            get { return _Cycle1; }
            set { if (_Cycle1 != value) { _Cycle1 = value; DataChange(); } }
        }

        public float Cycle2
        {
            get { return _Cycle2; }
            set { if (_Cycle2 != value) { _Cycle2 = value; DataChange(); } }
        }

        public float Cycle3
        {
            get { return _Cycle3; }
            set { if (_Cycle3 != value) { _Cycle3 = value; DataChange(); } }
        }

        public float Cycle4
        {
            get { return _Cycle4; }
            set { if (_Cycle4 != value) { _Cycle4 = value; DataChange(); } }
        }

        public float Counter1
        {
            get { return _Counter1; }
            set { if (_Counter1 != value) { _Counter1 = value; DataChange(); } }
        }

        public float Counter2
        {
            get { return _Counter2; }
            set { if (_Counter2 != value) { _Counter2 = value; DataChange(); } }
        }

        public float Counter3
        {
            get { return _Counter3; }
            set { if (_Counter3 != value) { _Counter3 = value; DataChange(); } }
        }

        public float Counter4
        {
            get { return _Counter4; }
            set { if (_Counter4 != value) { _Counter4 = value; DataChange(); } }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new operation time holding the values of the interval.
        /// </summary>
        public OperationTime ToOperationTime()
        {
            // An interval carries no date, so DateTime.MinValue is used as the date of the new
            // operation time.
            return new OperationTime(DateTime.MinValue, _Hours, _Minutes, _Landings, _Cycle1, _Cycle2, _Cycle3, _Cycle4, _Counter1, _Counter2, _Counter3, _Counter4);
        }

        /// <summary>
        /// Takes one row of SQL_SELECT_STRING.
        /// </summary>
        public override void LoadFromArray(string[] a)
        {
            // A null row, or one with fewer than the 13 selected columns, is ignored and the
            // object is left unchanged.
            if (a == null || a.Length < 13)
            {
                return;
            }
            // Suppresses change events while the fields are filled, and it is released at the end.
            // A value that fails to parse becomes 0, because TryParse sets its out argument to the
            // default.
            LockDataChangeEvent = true;
            int.TryParse(a[0], out _Id);
            // A property cannot be passed as an out argument, so the guid is parsed into a local
            // first and then assigned.
            Guid guid;
            Guid.TryParse(a[1], out guid);
            Guid = guid;
            int.TryParse(a[2], out _Hours);
            int.TryParse(a[3], out _Minutes);
            int.TryParse(a[4], out _Landings);
            float.TryParse(a[5], out _Cycle1);
            float.TryParse(a[6], out _Cycle2);
            float.TryParse(a[7], out _Cycle3);
            float.TryParse(a[8], out _Cycle4);
            float.TryParse(a[9], out _Counter1);
            float.TryParse(a[10], out _Counter2);
            float.TryParse(a[11], out _Counter3);
            float.TryParse(a[12], out _Counter4);
            // Clears the flag so that values just read from the database do not count as unsaved
            // changes.
            _DataChanged = false;
            LockDataChangeEvent = false;
        }

        /// <summary>
        /// Reads the row with the id; without one the interval counts as not stored (id -1).
        /// </summary>
        protected override void LoadInternal(int id)
        {
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = @id", id);
            if (rows.Count == 0)
            {
                // The id becomes -1 when no row matches, whatever id was asked for.
                _Id = -1;
                return;
            }
            LoadFromArray(rows[0]);
        }

        public override void InsertInternal()
        {
            // The int returned by the insert becomes the id. The values follow the order of the
            // placeholders.
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO OperationTimeInterval (guid, hour, minute, landings, cycle1, cycle2, cycle3, cycle4, counter1, counter2, counter3, counter4) VALUES (@guid, @hour, @minute, @landings, @cycle1, @cycle2, @cycle3, @cycle4, @counter1, @counter2, @counter3, @counter4)",
                Guid, _Hours, _Minutes, _Landings, _Cycle1, _Cycle2, _Cycle3, _Cycle4, _Counter1, _Counter2, _Counter3, _Counter4);
            _DataChanged = false;
        }

        public override void UpdateInternal()
        {
            // Same value order as the insert, with _Id appended last for @id.
            Session.DatabaseConnector.Exec("UPDATE OperationTimeInterval SET guid = @guid, hour = @hour, minute = @minute, landings = @landings, cycle1 = @cycle1, cycle2 = @cycle2, cycle3 = @cycle3, cycle4 = @cycle4, counter1 = @counter1, counter2 = @counter2, counter3 = @counter3, counter4 = @counter4 WHERE id = @id",
                Guid, _Hours, _Minutes, _Landings, _Cycle1, _Cycle2, _Cycle3, _Cycle4, _Counter1, _Counter2, _Counter3, _Counter4, _Id);
            _DataChanged = false;
        }

        protected override void DeleteInternal()
        {
            // Only the row is deleted; _Id and the field values stay as they were.
            Session.DatabaseConnector.Exec("DELETE FROM OperationTimeInterval WHERE id = @id", _Id);
        }

        public override List<string> CreateExportCode(object header = null)
        {
            // The first argument is built from the table name, the column names and the parameter
            // names. The table name and the two lists are separated by ♠, and the items within
            // each list by ♥. The values follow the order of the parameters. Floats use the
            // invariant culture, so the decimal point does not depend on the machine's locale.
            return new List<string>
            {
                ExportBasicObject.FillExportCodeWithValues(DATABASE_TABLE_NAME + "♠guid♥hour♥minute♥landings♥cycle1♥cycle2♥cycle3♥cycle4♥counter1♥counter2♥counter3♥counter4♠@guid♥@hour♥@minute♥@landings♥@cycle1♥@cycle2♥@cycle3♥@cycle4♥@counter1♥@counter2♥@counter3♥@counter4",
                    Guid.ToEmptyString(), _Hours.ToString(), _Minutes.ToString(), _Landings.ToString(),
                    _Cycle1.ToString(CultureInfo.InvariantCulture), _Cycle2.ToString(CultureInfo.InvariantCulture), _Cycle3.ToString(CultureInfo.InvariantCulture), _Cycle4.ToString(CultureInfo.InvariantCulture),
                    _Counter1.ToString(CultureInfo.InvariantCulture), _Counter2.ToString(CultureInfo.InvariantCulture), _Counter3.ToString(CultureInfo.InvariantCulture), _Counter4.ToString(CultureInfo.InvariantCulture))
            };
        }

        #endregion
    }
}

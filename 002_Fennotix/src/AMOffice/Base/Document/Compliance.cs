using AMOfficeShared.Base.BasicObjects;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// A compliance of a document: the interval (type, length and begin) at which it must be
    /// complied with. A row of table Compliance; Type -1 marks a record that cannot be used.
    /// </summary>
    public class Compliance : BasicObjectExtended
    {
        #region Fields

        public const string DATABASE_TABLE_NAME = "Compliance";

        public const string SQL_SELECT_STRING = "SELECT id, guid, Document_id, type, interval_value, interval_begin FROM Compliance";

        private int _DocID;
        private int _Type;
        private float _Interval;
        private float _IntervalBegin;

        #endregion

        #region Properties

        /// <summary>
        /// The document the compliance belongs to.
        /// </summary>
        public int DocID
        {
            get { return _DocID; }
            set { if (_DocID != value) { _DocID = value; DataChange(); } }
        }

        /// <summary>
        /// The interval type, a MaintenanceInterval.IntervalTypes value; -1 for an unusable
        /// record.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set { if (_Type != value) { _Type = value; DataChange(); } }
        }

        /// <summary>
        /// The length of the interval in the unit of its type.
        /// </summary>
        public float Interval
        {
            get { return _Interval; }
            set { if (_Interval != value) { _Interval = value; DataChange(); } }
        }

        /// <summary>
        /// Where the interval begins, in the unit of its type.
        /// </summary>
        public float IntervalBegin
        {
            get { return _IntervalBegin; }
            set { if (_IntervalBegin != value) { _IntervalBegin = value; DataChange(); } }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The interval of the compliance; null when it has no interval type.
        /// </summary>
        public MaintenanceInterval ToMaintenanceInterval()
        {
            if (_Type <= 0)
            {
                return null;
            }
            return new MaintenanceInterval(_Type, _Interval, _IntervalBegin);
        }

        /// <summary>
        /// Reads the row with the id; without one, or without a type, the record is unusable
        /// (Type -1).
        /// </summary>
        protected override void LoadInternal(int id)
        {
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = @id", id);
            _Type = -1;
            if (rows.Count == 0)
            {
                return;
            }
            LoadFromArray(rows[0]);
        }

        public override void LoadFromArray(string[] a)
        {
            int.TryParse(a[0], out _Id);
            Guid guid;
            Guid.TryParse(a[1], out guid);
            Guid = guid;
            int.TryParse(a[2], out _DocID);
            if (!int.TryParse(a[3], out _Type))
            {
                _Type = -1;
            }
            float.TryParse(a[4], out _Interval);
            float.TryParse(a[5], out _IntervalBegin);
            _DataChanged = false;
        }

        public override void InsertInternal()
        {
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO Compliance (guid, Document_id, type, interval_value, interval_begin) VALUES (@guid, @Document_id, @type, @interval_value, @interval_begin)",
                Guid, _DocID, _Type, _Interval, _IntervalBegin);
            _DataChanged = false;
        }

        public override void UpdateInternal()
        {
            Session.DatabaseConnector.Exec("UPDATE Compliance SET Document_id = @Document_id, type = @type, interval_value = @interval_value, interval_begin = @interval_begin WHERE id = @id",
                _DocID, _Type, _Interval, _IntervalBegin, _Id);
            _DataChanged = false;
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM Compliance WHERE id = @id", _Id);
        }

        #endregion
    }
}

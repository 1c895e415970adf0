namespace AMOfficeShared.Base.BasicObjects
{
    /// <summary>
    /// Base of the AMOffice data objects: a record with its id in its table and its guid. Load,
    /// Save and Delete call the *Internal methods the derived classes override; a setter that
    /// changes a value calls DataChange, which marks the object changed and raises DataHasChanged
    /// unless LockDataChangeEvent is set.
    /// </summary>
    public abstract class BasicObject
    {
        #region Delegates and events

        public delegate void DataHasChangedEventHandler();

        /// <summary>
        /// Raised by DataChange while the event is not locked.
        /// </summary>
        public event DataHasChangedEventHandler DataHasChanged;

        #endregion

        #region Fields

        /// <summary>
        /// The record's id in its table; -1 while the record is not stored.
        /// </summary>
        protected int _Id = -1;
        private Guid _Guid;
        protected bool _DataChanged;
        private bool _LockDataChangeEvent;

        #endregion

        #region Properties

        /// <summary>
        /// The record's id in its table; -1 while the record is not stored.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public Guid Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }

        /// <summary>
        /// True when a value changed since the object was loaded or created.
        /// </summary>
        public virtual bool DataChanged
        {
            get { return _DataChanged; }
        }

        /// <summary>
        /// While true, DataChange neither marks the object changed nor raises DataHasChanged
        /// (set while values are read from the database).
        /// </summary>
        public bool LockDataChangeEvent
        {
            get { return _LockDataChangeEvent; }
            set { _LockDataChangeEvent = value; }
        }

        /// <summary>
        /// True when the object holds a stored record: a positive id and its guid.
        /// </summary>
        public virtual bool IsLoaded()
        {
            return _Id > 0 && _Guid != Guid.Empty;
        }

        #endregion

        #region Methods

        public void SetId(int id)
        {
            _Id = id;
        }

        public void SetGuid(Guid guid)
        {
            _Guid = guid;
        }

        /// <summary>
        /// Marks the object changed and raises DataHasChanged, unless LockDataChangeEvent is set.
        /// </summary>
        protected void DataChange()
        {
            if (_LockDataChangeEvent)
            {
                return;
            }
            _DataChanged = true;
            DataHasChanged?.Invoke();
        }

        /// <summary>
        /// Loads the record with the id: the id is taken first, then LoadInternal reads the row.
        /// A loaded object counts as unchanged.
        /// </summary>
        public void Load(int id)
        {
            _Id = id;
            LoadInternal(id);
            _DataChanged = false;
        }

        /// <summary>
        /// Loads the record with the guid: the guid is taken first, then LoadInternal reads the
        /// row. A loaded object counts as unchanged.
        /// </summary>
        public void Load(Guid guid)
        {
            _Guid = guid;
            LoadInternal(guid);
            _DataChanged = false;
        }

        /// <summary>
        /// Stores the object: an object with neither an id nor a guid is new and is inserted,
        /// any other is updated.
        /// </summary>
        public void Save()
        {
            if (_Id <= 0 && _Guid == Guid.Empty)
            {
                Insert();
            }
            else
            {
                Update();
            }
        }

        /// <summary>
        /// Inserts the object as a new record. An object without a guid gets a new one first.
        /// </summary>
        public void Insert()
        {
            if (_Guid == Guid.Empty)
            {
                _Guid = Guid.NewGuid();
            }
            InsertInternal();
        }

        public void Update()
        {
            UpdateInternal();
        }

        public void Delete()
        {
            DeleteInternal();
        }

        #endregion

        #region Methods to override

        protected virtual void LoadInternal(int id)
        {
        }

        public virtual void LoadInternal(Guid guid)
        {
        }

        /// <summary>
        /// Takes the values of one row of the class's select statement.
        /// </summary>
        public virtual void LoadFromArray(string[] a)
        {
        }

        public virtual void InsertInternal()
        {
        }

        public virtual void UpdateInternal()
        {
        }

        protected virtual void DeleteInternal()
        {
        }

        /// <summary>
        /// Writes the record where the class does it in one place for insert and update; true when
        /// it was stored.
        /// </summary>
        protected virtual bool SaveInternal()
        {
            return false;
        }

        /// <summary>
        /// The statements that recreate the record in another database.
        /// </summary>
        public virtual List<string> CreateExportCode(object header = null)
        {
            return new List<string>();
        }

        #endregion
    }
}

namespace AMOfficeShared.Base.BasicObjects
{
    /// <summary>
    /// A list of data objects. Load, Save and DeleteAll call the *Internal methods the derived
    /// lists override; by default Save saves and DeleteAll deletes every item.
    /// </summary>
    public abstract class BasicListObject<T> : List<T> where T : BasicObject
    {
        #region Constructor

        protected BasicListObject()
        {
        }

        #endregion

        #region Methods

        public void Load(object identifier = null)
        {
            LoadInternal(identifier);
        }

        public void Save(object identifier = null)
        {
            SaveInternal(identifier);
        }

        /// <summary>
        /// Deletes every item's record and empties the list.
        /// </summary>
        public void DeleteAll()
        {
            DeleteInternal(null);
        }

        /// <summary>
        /// The item with the id, or null.
        /// </summary>
        public T GetItem(int id)
        {
            return this.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// True when an item has the guid.
        /// </summary>
        public bool ContainsKey(Guid guid)
        {
            return this.Any(x => x.Guid == guid);
        }

        #endregion

        #region Methods to override

        protected virtual void LoadInternal(object identifier = null)
        {
        }

        protected virtual void SaveInternal(object identifier = null)
        {
            foreach (T item in this)
            {
                item.Save();
            }
        }

        protected virtual void DeleteInternal(object identifier)
        {
            foreach (T item in this)
            {
                item.Delete();
            }
            Clear();
        }

        #endregion
    }
}

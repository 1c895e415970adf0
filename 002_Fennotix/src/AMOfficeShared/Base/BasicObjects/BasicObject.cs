namespace AMOfficeShared.Base.BasicObjects
{
    /// <summary>
    /// Base of the AMOffice data objects: a record with its id in its table and its guid.
    /// </summary>
    public class BasicObject
    {
        #region Fields

        protected int _Id;
        private Guid _Guid;

        #endregion

        #region Properties

        /// <summary>
        /// The record's id in its table; 0 while the record is not stored.
        /// </summary>
        public int Id
        {
            get { return _Id; }
        }

        public Guid Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }

        #endregion
    }
}

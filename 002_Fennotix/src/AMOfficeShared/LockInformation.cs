namespace AMOfficeShared
{
    /// <summary>
    /// Who holds the lock on a record, and since when.
    /// </summary>
    public class LockInformation
    {
        #region Fields

        private int _UserID;
        private string _UserName = string.Empty;
        private DateTime _Time;
        private string _Computer = string.Empty;
        private int _OrderNo;

        #endregion

        #region Properties

        public int UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        /// <summary>
        /// When the lock was taken.
        /// </summary>
        public DateTime Time
        {
            get { return _Time; }
            set { _Time = value; }
        }

        /// <summary>
        /// Name of the computer the lock was taken from.
        /// </summary>
        public string Computer
        {
            get { return _Computer; }
            set { _Computer = value; }
        }

        public int OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }

        #endregion
    }
}

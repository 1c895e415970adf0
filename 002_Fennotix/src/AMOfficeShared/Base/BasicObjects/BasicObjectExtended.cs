namespace AMOfficeShared.Base.BasicObjects
{
    /// <summary>
    /// A data object that writes its own record: every derived class says how it is inserted and
    /// updated.
    /// </summary>
    public abstract class BasicObjectExtended : BasicObject
    {
        #region Constructor

        protected BasicObjectExtended()
        {
        }

        #endregion

        #region Methods to override

        public abstract override void InsertInternal();

        public abstract override void UpdateInternal();

        #endregion
    }
}

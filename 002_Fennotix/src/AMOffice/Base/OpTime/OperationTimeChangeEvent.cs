namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// Tells the listeners of OperationTime.OperationTimeChanged by how much the times changed.
    /// </summary>
    public class OperationTimeChangeEvent : EventArgs
    {
        /// <summary>
        /// The change since the last ResetLastChange of the operation time.
        /// </summary>
        public OperationTimeInterval interval;

        public OperationTimeChangeEvent(OperationTimeInterval interval)
        {
            this.interval = interval;
        }
    }
}

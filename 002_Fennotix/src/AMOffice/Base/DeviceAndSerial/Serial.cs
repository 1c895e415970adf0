namespace Fennotix.AMOffice.Base.DeviceAndSerial
{
    /// <summary>
    /// A serial number of a device that a document applies to.
    /// </summary>
    public class Serial
    {
        #region Fields

        private string _SerialNo = string.Empty;

        #endregion

        #region Constructor

        public Serial(string serialNo)
        {
            _SerialNo = serialNo ?? string.Empty;
        }

        #endregion

        #region Properties

        public string SerialNo
        {
            get { return _SerialNo; }
        }

        /// <summary>
        /// The serial number as shown, without surrounding blanks.
        /// </summary>
        public string GetFormattedSerial
        {
            get { return _SerialNo.Trim(); }
        }

        #endregion
    }
}

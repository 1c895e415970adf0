using AMOfficeShared.Base.BasicObjects;

namespace Fennotix.AMOffice.Base.DeviceAndSerial
{
    /// <summary>
    /// A device (aircraft model or component type) of table Device.
    /// </summary>
    public partial class Device : BasicObject
    {
        #region Fields

        private string _Name = string.Empty;

        #endregion

        #region Properties

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        #endregion
    }
}

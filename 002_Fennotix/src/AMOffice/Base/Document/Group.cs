using Fennotix.AMOffice.Base.DeviceAndSerial;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// A device a document applies to, with the serial numbers it is limited to (none means all).
    /// </summary>
    public class Group
    {
        #region Constructor

        public Group(Device device)
        {
            Device = device;
        }

        #endregion

        #region Properties

        public Device Device { get; private set; }

        public List<Serial> Serials { get; private set; } = new List<Serial>();

        #endregion
    }
}

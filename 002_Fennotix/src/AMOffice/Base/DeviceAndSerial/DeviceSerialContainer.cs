using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.DeviceAndSerial
{
    /// <summary>
    /// The devices a document applies to, each with the serial numbers it is limited to (none
    /// means all). Stored in Join_Document_Device: one row per device and serial number, or one
    /// row with no serial number.
    /// </summary>
    public class DeviceSerialContainer
    {
        #region Events

        /// <summary>
        /// Raised when a device is added.
        /// </summary>
        public event BasicObject.DataHasChangedEventHandler DataHasChanged;

        #endregion

        #region Fields

        private readonly bool _ReadOnly;
        private readonly List<Document.Group> _Groups = new List<Document.Group>();
        private int _DocumentId = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// A read-only container loads but never writes.
        /// </summary>
        public DeviceSerialContainer(bool readOnly)
        {
            _ReadOnly = readOnly;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The document the devices belong to.
        /// </summary>
        public int DocumentId
        {
            get { return _DocumentId; }
            set { _DocumentId = value; }
        }

        /// <summary>
        /// One group per device with its serial numbers.
        /// </summary>
        public List<Document.Group> Groups
        {
            get { return _Groups; }
        }

        /// <summary>
        /// The names of the devices, separated by ", ".
        /// </summary>
        public string InvolvedModelsAsString
        {
            get { return string.Join(", ", _Groups.Select(g => g.Device.Name).Distinct()); }
        }

        #endregion

        #region Methods

        public void Add(Document.Group group)
        {
            _Groups.Add(group);
            DataHasChanged?.Invoke();
        }

        public Dictionary<Device, List<Serial>> GetAllDevicesWithSerials()
        {
            return _Groups.ToDictionary(g => g.Device, g => g.Serials);
        }

        /// <summary>
        /// Loads the devices and serial numbers of the document.
        /// </summary>
        public void LoadInternalAll(int documentId)
        {
            _DocumentId = documentId;
            _Groups.Clear();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList("SELECT Join_Document_Device.device_id, Device.name, Join_Document_Device.serial_no FROM Join_Document_Device LEFT JOIN Device ON Device.id = Join_Document_Device.device_id WHERE Join_Document_Device.document_id = @document_id ORDER BY Join_Document_Device.id", documentId))
            {
                int deviceId;
                int.TryParse(row[0], out deviceId);
                Document.Group group = _Groups.FirstOrDefault(g => g.Device.Id == deviceId);
                if (group == null)
                {
                    group = new Document.Group(new Device { Id = deviceId, Name = row[1] });
                    _Groups.Add(group);
                }
                if (row[2].Length > 0)
                {
                    group.Serials.Add(new Serial(row[2]));
                }
            }
        }

        /// <summary>
        /// Writes the devices of the document anew.
        /// </summary>
        public void Save()
        {
            if (_ReadOnly)
            {
                return;
            }
            Delete();
            foreach (Document.Group group in _Groups)
            {
                if (group.Serials.Count == 0)
                {
                    Session.DatabaseConnector.Exec("INSERT INTO Join_Document_Device (document_id, device_id) VALUES (@document_id, @device_id)", _DocumentId, group.Device.Id);
                }
                foreach (Serial serial in group.Serials)
                {
                    Session.DatabaseConnector.Exec("INSERT INTO Join_Document_Device (document_id, device_id, serial_no) VALUES (@document_id, @device_id, @serial_no)", _DocumentId, group.Device.Id, serial.SerialNo);
                }
            }
        }

        public void Delete()
        {
            if (_ReadOnly)
            {
                return;
            }
            Session.DatabaseConnector.Exec("DELETE FROM Join_Document_Device WHERE document_id = @document_id", _DocumentId);
        }

        #endregion
    }
}

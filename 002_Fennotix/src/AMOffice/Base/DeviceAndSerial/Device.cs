/*
 * Maps one row of the device catalogue table to a Device. Loading by id, name or guid all goes
 * through LoadFirst and LoadFromArray, which reads the 18 columns of SQL_SELECT_STRING by position
 * and marks the device as loaded. GetWholePath walks up the parent ids one query at a time, and
 * LoadListOfParentGuids builds on it. SaveInternal inserts or updates depending on Id, using one
 * shared value array. Export writes the device and its parent link as separate lines.
 * ListOfDevices pairs each device with a serial number, and ListOfSerialNotations reads a device's
 * notations.
 */
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.DeviceAndSerial
{
    /// <summary>
    /// A device of the device catalogue (table Device): an aircraft model, engine, propeller or
    /// part, with its TCDS and maintenance manual. Devices form a tree through parent_id.
    /// </summary>
    public partial class Device : BasicObject
    {
        #region Fields

        /// <summary>
        /// The column order here must match the indexes 0 to 17 in LoadFromArray; adding a column
        /// means changing both.
        /// </summary>
        public const string SQL_SELECT_STRING = @"SELECT Device.id, Device.guid, Device.type, Device.name, Device.parent_id, Device.ata_no, Device.is_fixed,
            Device.tcds_number, Device.tcds_revision, Device.tcds_date, Device.tcds_old, Device.MaintenanceManual,
            Device.CreationDate, Device.LastEditDate, Device.MaintenanceManualDate, Device.MaintenanceManualWebsite, Device.ImportantMessageDE, Device.ImportantMessageEN
            FROM Device";

        /// <summary>
        /// Stays false until LoadFromArray gets through a row or SaveInternal runs, so a failed
        /// load leaves it false.
        /// </summary>
        private bool _IsLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Nullable: an empty or non-numeric type column gives null rather than 0.
        /// </summary>
        public int? Type { get; set; }
        public string Name { get; set; } = "";
        /// <summary>
        /// 0 means no parent, and SaveInternal stores it as NULL.
        /// </summary>
        public int ParentId { get; set; }
        public string ATANo { get; set; } = "";
        public bool IsFixed { get; set; }
        public string TcdsNo { get; set; } = "";
        public int TcdsRev { get; set; }
        public DateTime TcdsDate { get; set; }
        public string TcdsOld { get; set; } = "";
        public string MaintenanceManual { get; set; } = "";
        public DateTime MaintenanceManualDate { get; set; }
        public string MaintenanceManualWebsite { get; set; } = "";
        public string ImportantMessageDE { get; set; } = "";
        public string ImportantMessageEN { get; set; } = "";
        public DateTime CreationDate { get; private set; }
        public DateTime LastEditDate { get; private set; }

        /// <summary>
        /// The notations of serial numbers this device's serials follow.
        /// </summary>
        public ListOfSerialNotations ListOfSerialNotations { get; } = new ListOfSerialNotations();

        /// <summary>
        /// The ids from the root of the device tree down to this device.
        /// </summary>
        public IEnumerable<int> GetWholePath
        {
            get
            {
                List<int> path = new List<int>();
                // Ten levels at most, so a parent loop cannot run forever.
                for (int id = Id, level = 0; id > 0 && level < 10 && !path.Contains(id); level++)
                {
                    // Builds the path root first. For device 5 with parent 3, whose parent is 1,
                    // whose parent is NULL, the path grows [5] → [3,5] → [1,3,5] and stops when
                    // the next id is 0.
                    path.Insert(0, id);
                    // The first step uses ParentId from memory, so an unsaved parent change
                    // counts. Higher levels are read from the database, where COALESCE turns a
                    // null parent into 0 and ends the loop.
                    id = id == Id ? ParentId : Session.DatabaseConnector.GetInt("SELECT COALESCE(parent_id, 0) FROM Device WHERE id = @id", id);
                }
                // A device without an Id (0 or less) gets an empty path.
                return path;
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// True once the device's row was read or written.
        /// </summary>
        public override bool IsLoaded()
        {
            return _IsLoaded;
        }

        protected override void LoadInternal(int id)
        {
            // If no row exists, the device is left unchanged and IsLoaded stays false.
            LoadFirst(Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = @id", id));
        }

        /// <summary>
        /// Loads the first device of that name (case-insensitive); false when there is none.
        /// </summary>
        public bool LoadByName(string name)
        {
            // If several devices share the name, the one with the lowest id is loaded.
            return LoadFirst(Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE lower(name) = lower(@name) ORDER BY id", name));
        }

        public bool LoadByGuid(Guid guid)
        {
            return LoadFirst(Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE guid = @guid", guid));
        }

        private bool LoadFirst(List<string[]> rows)
        {
            if (rows == null || rows.Count == 0)
                return false;
            LoadFromArray(rows[0]);
            return true;
        }

        /// <summary>
        /// Reads the 18 columns of SQL_SELECT_STRING.
        /// </summary>
        public override void LoadFromArray(string[] r)
        {
            // A row that is too short or has a non-numeric id is ignored entirely. Other columns
            // that fail to parse fall back to 0, false or DateTime.MinValue.
            if (r == null || r.Length < 18 || !int.TryParse(r[0], out int id))
                return;
            SetId(id);
            Guid.TryParse(r[1], out Guid guid);
            Guid = guid;
            Type = int.TryParse(r[2], out int type) ? type : null;
            Name = r[3];
            int.TryParse(r[4], out int parentId);
            ParentId = parentId;
            ATANo = r[5];
            bool.TryParse(r[6], out bool isFixed);
            IsFixed = isFixed;
            TcdsNo = r[7];
            int.TryParse(r[8], out int tcdsRev);
            TcdsRev = tcdsRev;
            DateTime.TryParse(r[9], out DateTime tcdsDate);
            TcdsDate = tcdsDate;
            TcdsOld = r[10];
            MaintenanceManual = r[11];
            DateTime.TryParse(r[12], out DateTime created);
            CreationDate = created;
            DateTime.TryParse(r[13], out DateTime edited);
            LastEditDate = edited;
            DateTime.TryParse(r[14], out DateTime mmDate);
            MaintenanceManualDate = mmDate;
            MaintenanceManualWebsite = r[15];
            ImportantMessageDE = r[16];
            ImportantMessageEN = r[17];
            // Set only after every field has been read.
            _IsLoaded = true;
        }

        /// <summary>
        /// The guids of the devices above this one, nearest first.
        /// </summary>
        public List<Guid> LoadListOfParentGuids()
        {
            List<Guid> guids = new List<Guid>();
            // Reverse puts this device first and Skip(1) drops it. The path [1,3,5] therefore
            // yields the guids of 3 and then 1, with one query per ancestor.
            foreach (int id in GetWholePath.Reverse().Skip(1))
            {
                guids.Add(Session.DatabaseConnector.GetGuid("SELECT guid FROM Device WHERE id = @id", id));
            }
            return guids;
        }

        #endregion

        #region Save and delete

        public override void InsertInternal()
        {
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }

        protected override bool SaveInternal()
        {
            // A guid is assigned once and then kept through later updates.
            if (Guid == Guid.Empty)
                Guid = Guid.NewGuid();
            // One array serves both statements, passed in the order of the @ parameters. A
            // ParentId of 0 is written as null, and DateTime.Now becomes CreationDate on insert or
            // LastEditDate on update.
            object[] values = { Guid, Type, Name, ParentId > 0 ? ParentId : null, ATANo, IsFixed, TcdsNo, TcdsRev, TcdsDate, TcdsOld, MaintenanceManual, MaintenanceManualDate, MaintenanceManualWebsite, ImportantMessageDE, ImportantMessageEN, DateTime.Now };
            if (Id <= 0)
            {
                SetId(Session.DatabaseConnector.GetInt(@"INSERT INTO Device (guid, type, name, parent_id, ata_no, is_fixed, tcds_number, tcds_revision, tcds_date, tcds_old, MaintenanceManual, MaintenanceManualDate, MaintenanceManualWebsite, ImportantMessageDE, ImportantMessageEN, CreationDate)
                    VALUES (@guid, @type, @name, @parent, @ata, @fixed, @tcds, @rev, @tdate, @told, @mm, @mmdate, @mmweb, @msgde, @msgen, @now)", values));
            }
            else
            {
                // Id is appended last to match @id, which comes after the shared parameters.
                Session.DatabaseConnector.Exec(@"UPDATE Device SET guid = @guid, type = @type, name = @name, parent_id = @parent, ata_no = @ata, is_fixed = @fixed, tcds_number = @tcds, tcds_revision = @rev,
                    tcds_date = @tdate, tcds_old = @told, MaintenanceManual = @mm, MaintenanceManualDate = @mmdate, MaintenanceManualWebsite = @mmweb, ImportantMessageDE = @msgde,
                    ImportantMessageEN = @msgen, LastEditDate = @now WHERE id = @id", values.Append(Id).ToArray());
            }
            // Set even if the insert returned no id; only the return value tells whether the save
            // succeeded.
            _IsLoaded = true;
            return Id > 0;
        }

        protected override void DeleteInternal()
        {
            // The device's serial notations are removed first, so none remain for the deleted id.
            Session.DatabaseConnector.Exec("DELETE FROM SerialNotation WHERE device_id = @id", Id);
            Session.DatabaseConnector.Exec("DELETE FROM Device WHERE id = @id", Id);
        }

        #endregion

        #region Export

        public override List<string> CreateExportCode(object header = null)
        {
            return new List<string>
            {
                ExportBasicObject.FillExportCodeWithValues("Device♠guid♥type♥name♥ata_no♥is_fixed♥tcds_number♥tcds_revision♥MaintenanceManual♥MaintenanceManualDate♥MaintenanceManualWebsite♠@guid♥@type♥@name♥@ata_no♥@is_fixed♥@tcds_number♥@tcds_revision♥@MaintenanceManual♥@MaintenanceManualDate♥@MaintenanceManualWebsite",
                    Guid.ToEmptyString(), Type?.ToString() ?? "", Name, ATANo, IsFixed.ToString(), TcdsNo, TcdsRev.ToString(), MaintenanceManual, MaintenanceManualDate.ToString(), MaintenanceManualWebsite)
            };
        }

        /// <summary>
        /// The line that links this device to its parent, written after all devices of the path.
        /// </summary>
        public IEnumerable<string> CreateExportCodeForParentIdOnly()
        {
            return new List<string>
            {
                ExportBasicObject.FillExportCodeWithValues("Device♠guid♥parent_id♠@guid♥@parent_id",
                    Guid.ToEmptyString(), ExportBasicObject.GetGuidByColumnReference("Device", "ParentId", ParentId, Guid))
            };
        }

        #endregion
    }

    /// <summary>
    /// Devices with the serial number each is used with.
    /// </summary>
    public class ListOfDevices : List<Device>
    {
        /// <summary>
        /// Keyed by the device object. Adding the same instance again overwrites its serial number
        /// here, while the list holds it twice.
        /// </summary>
        public Dictionary<Device, string> SerialNumbers { get; } = new Dictionary<Device, string>();

        public void Add(Device device, string serialNo)
        {
            // Devices added with the base List Add get no entry in SerialNumbers.
            Add(device);
            SerialNumbers[device] = serialNo;
        }
    }

    /// <summary>
    /// A category of devices, named in German and English.
    /// </summary>
    public class DeviceCategory
    {
        public int Id { get; set; }
        public string NameDE { get; set; } = "";
        public string NameEN { get; set; } = "";
    }

    /// <summary>
    /// The notations the serial numbers of a device follow (table SerialNotation).
    /// </summary>
    public class ListOfSerialNotations : List<string>
    {
        public void Load(int deviceId)
        {
            // Clears the list first, so a reload replaces the notations instead of adding to them.
            Clear();
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT notation FROM SerialNotation WHERE device_id = @id ORDER BY id", deviceId);
            // Takes the first column of each row, keeping the id order.
            AddRange(rows.Select(r => r[0]));
        }
    }
}

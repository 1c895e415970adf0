/*
 * Defines the records behind an aircraft's operation-time data and attached files, and how they
 * are stored and exported. AircraftAcquisitionData only carries values. An AircraftOpTimeRevision
 * is only ever added: both insert and update run SaveInternal, which writes a row just once and
 * takes the returned value as its Id. The two list classes read and write their tables directly
 * through Session.DatabaseConnector. Position document links are replaced as a whole, keyed by the
 * position's guid, while binary files are inserted once and then left alone. The export methods
 * turn each record into lines through ExportBasicObject, writing numeric references as guids.
 */
using System.Globalization;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Aircraft
{
    /// <summary>
    /// What the maturities of an aircraft's intervals are measured against: its current operation
    /// time on the acquisition date, its warning limits, and the names of its cycles and counters.
    /// </summary>
    public class AircraftAcquisitionData : BasicObject
    {
        public AircraftAcquisitionData()
        {
        }

        /// <summary>
        /// Sets only these five values, so the cycle and counter names stay empty strings.
        /// </summary>
        public AircraftAcquisitionData(OperationTimeInterval warnLimit, int fixedDateWarnLimit, OperationTime opTime, bool showNumericTime, DateTime acquisitionDate)
        {
            WarningLimit = warnLimit;
            FixedDateWarnLimit = fixedDateWarnLimit;
            OperationTime = opTime;
            ShowNumericTime = showNumericTime;
            AcquisitionDate = acquisitionDate;
        }

        public OperationTimeInterval WarningLimit { get; set; }

        /// <summary>
        /// Days before a calendar maturity that its warning starts.
        /// </summary>
        public int FixedDateWarnLimit { get; set; }

        public OperationTime OperationTime { get; set; }

        public bool ShowNumericTime { get; set; }

        /// <summary>
        /// Defaults to the local time at which the object is created, not to a stored date.
        /// </summary>
        public DateTime AcquisitionDate { get; set; } = DateTime.Now;

        /// <summary>
        /// All eight names start as empty strings, so an unset name reads as "" rather than null.
        /// </summary>
        public string Cycle1Name { get; set; } = "";
        public string Cycle2Name { get; set; } = "";
        public string Cycle3Name { get; set; } = "";
        public string Cycle4Name { get; set; } = "";
        public string Counter1Name { get; set; } = "";
        public string Counter2Name { get; set; } = "";
        public string Counter3Name { get; set; } = "";
        public string Counter4Name { get; set; } = "";
    }

    /// <summary>
    /// A revision of an aircraft's operation time, written on each save that changed it (table
    /// AircraftOpTimeRevision).
    /// </summary>
    public class AircraftOpTimeRevision : BasicObject
    {
        #region Constructors

        public AircraftOpTimeRevision()
        {
        }

        /// <summary>
        /// Guid, CreationDate and CreatorName are not set here: CreationDate is the construction
        /// time, and CreatorName stays empty until SaveInternal fills it.
        /// </summary>
        public AircraftOpTimeRevision(int aircraftId, DateTime dated, int hours, int minutes, int landings, float cycle1, bool wasAnnualInspection, bool fromOnlineLogbook)
        {
            AircraftId = aircraftId;
            Dated = dated;
            Hours = hours;
            Minutes = minutes;
            Landings = landings;
            Cycle1 = cycle1;
            WasAnnualInspection = wasAnnualInspection;
            FromOnlineLogbook = fromOnlineLogbook;
        }

        #endregion

        #region Properties

        public int AircraftId { get; set; }
        /// <summary>
        /// Has a private setter, so it changes only at construction or in LoadFromArray.
        /// </summary>
        public DateTime CreationDate { get; private set; } = DateTime.Now;
        public string CreatorName { get; private set; } = "";
        public DateTime Dated { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Landings { get; set; }
        public float Cycle1 { get; set; }
        public bool WasAnnualInspection { get; set; }
        public bool FromOnlineLogbook { get; set; }

        #endregion

        #region Database

        /// <summary>
        /// Reads aircraft_id, guid, CreationDate, CreatorName, Dated, Hours, Minutes, Landings,
        /// Cycle1, WasAnnualInspection, FromOnlineLogbook.
        /// </summary>
        public override void LoadFromArray(string[] r)
        {
            // A null row, or one with fewer than 11 columns, is ignored and leaves every property
            // as it was.
            if (r == null || r.Length < 11)
                return;
            // Each failed TryParse stores the type's default, so "abc" in the hours column gives
            // 0, a bad guid gives Guid.Empty, a bad date gives DateTime.MinValue and a bad flag
            // gives false.
            int.TryParse(r[0], out int aircraftId);
            AircraftId = aircraftId;
            Guid.TryParse(r[1], out Guid guid);
            Guid = guid;
            DateTime.TryParse(r[2], out DateTime created);
            CreationDate = created;
            CreatorName = r[3];
            DateTime.TryParse(r[4], out DateTime dated);
            Dated = dated;
            int.TryParse(r[5], out int hours);
            Hours = hours;
            int.TryParse(r[6], out int minutes);
            Minutes = minutes;
            int.TryParse(r[7], out int landings);
            Landings = landings;
            float.TryParse(r[8], out float cycle1);
            Cycle1 = cycle1;
            bool.TryParse(r[9], out bool annual);
            WasAnnualInspection = annual;
            bool.TryParse(r[10], out bool online);
            FromOnlineLogbook = online;
        }

        /// <summary>
        /// Insert and update share one path, so an existing revision is never rewritten; the bool
        /// result is dropped.
        /// </summary>
        public override void InsertInternal()
        {
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }

        /// <summary>
        /// A revision is only ever added.
        /// </summary>
        protected override bool SaveInternal()
        {
            // A revision that already has an Id counts as saved, and the database is not touched.
            if (Id > 0)
                return true;
            // A guid is assigned only when none is set, so a loaded guid is kept.
            if (Guid == Guid.Empty)
                Guid = Guid.NewGuid();
            // The creator is the user who is current at save time, or empty when there is no user.
            CreatorName = Session.GetCurrentUser()?.GetUserNameForDB ?? string.Empty;
            // The arguments are passed in the order of the @ parameters. The value GetInt returns
            // for the insert becomes the Id.
            SetId(Session.DatabaseConnector.GetInt(@"INSERT INTO AircraftOpTimeRevision (aircraft_id, guid, CreationDate, CreatorName, Dated, Hours, Minutes, Landings, Cycle1, WasAnnualInspection, FromOnlineLogbook)
                VALUES (@aircraft, @guid, @created, @creator, @dated, @hours, @minutes, @landings, @cycle1, @annual, @online)",
                AircraftId, Guid, CreationDate, CreatorName, Dated, Hours, Minutes, Landings, Cycle1, WasAnnualInspection, FromOnlineLogbook));
            // The save succeeded only if the insert gave back a positive id.
            return Id > 0;
        }

        public override List<string> CreateExportCode(object header = null)
        {
            // The aircraft id is exported as a guid reference. Cycle1 uses the invariant culture,
            // so 1.5 is written as "1.5" whatever the local culture. The dates use the current
            // culture's ToString.
            return new List<string>
            {
                ExportBasicObject.FillExportCodeWithValues("AircraftOpTimeRevision♠aircraft_id♥guid♥CreationDate♥CreatorName♥Dated♥Hours♥Minutes♥Landings♥Cycle1♥WasAnnualInspection♥FromOnlineLogbook♠@aircraft_id♥@guid♥@CreationDate♥@CreatorName♥@Dated♥@Hours♥@Minutes♥@Landings♥@Cycle1♥@WasAnnualInspection♥@FromOnlineLogbook",
                    ExportBasicObject.GetGuidByColumnReference("AircraftOpTimeRevision", "AircraftId", AircraftId, Guid), Guid.ToEmptyString(), CreationDate.ToString(), CreatorName,
                    Dated.ToString(), Hours.ToString(), Minutes.ToString(), Landings.ToString(), Cycle1.ToString(CultureInfo.InvariantCulture), WasAnnualInspection.ToString(), FromOnlineLogbook.ToString())
            };
        }

        #endregion
    }

    /// <summary>
    /// The operation-time revisions of an aircraft, newest first.
    /// </summary>
    public class ListOfAircraftOpTimeRevision : List<AircraftOpTimeRevision>
    {
    }

    /// <summary>
    /// A document linked to a position (table Join_AircraftPosition_Document).
    /// </summary>
    public class AircraftPositionDocument
    {
        public int DocumentId { get; set; }

        /// <summary>
        /// Every new instance gets a fresh guid; Load overwrites it with the stored one.
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Neither Load nor Save sets or reads this; Save takes the position guid as a parameter
        /// instead.
        /// </summary>
        public AircraftPosition Owner { get; set; }
    }

    /// <summary>
    /// The documents linked to a position, by the position's guid.
    /// </summary>
    public class ListOfAircraftPositionDocument : List<AircraftPositionDocument>
    {
        public void Load(Guid positionGuid)
        {
            // Clears the list first, so calling Load again replaces the links instead of adding
            // duplicates.
            Clear();
            // Rows come back in id order. A value that fails to parse becomes 0 or Guid.Empty.
            foreach (string[] r in Session.DatabaseConnector.GetRowsAsStringList("SELECT document_id, guid FROM Join_AircraftPosition_Document WHERE AircraftPositionGuid = @guid ORDER BY id", positionGuid))
            {
                int.TryParse(r[0], out int documentId);
                Guid.TryParse(r[1], out Guid guid);
                Add(new AircraftPositionDocument { DocumentId = documentId, Guid = guid });
            }
        }

        /// <summary>
        /// New links to the same documents for another position.
        /// </summary>
        public IEnumerable<AircraftPositionDocument> Clone(AircraftPosition newOwner)
        {
            // Copies only DocumentId, so each copy gets a new guid from the property default.
            // ToList creates these once; without it, every enumeration would build new objects
            // with different guids.
            return this.Select(d => new AircraftPositionDocument { DocumentId = d.DocumentId, Owner = newOwner }).ToList();
        }

        /// <summary>
        /// Replaces the stored links of the position with these.
        /// </summary>
        public void Save(Guid positionGuid)
        {
            // Deletes every stored link first and then inserts the current list, so an empty list
            // removes all links of the position.
            Session.DatabaseConnector.Exec("DELETE FROM Join_AircraftPosition_Document WHERE AircraftPositionGuid = @guid", positionGuid);
            foreach (AircraftPositionDocument document in this)
            {
                // Each link is written with its own guid, so a link keeps the same guid across
                // saves.
                Session.DatabaseConnector.Exec("INSERT INTO Join_AircraftPosition_Document (AircraftPositionGuid, document_id, guid) VALUES (@pos, @doc, @guid)", positionGuid, document.DocumentId, document.Guid);
            }
        }
    }

    /// <summary>
    /// A file attached to an aircraft or a position (table AircraftBinaryData); type 1 marks an
    /// attachment.
    /// </summary>
    public class AircraftBinaryData
    {
        /// <summary>
        /// -1 marks a file not stored yet; Save treats any Id of 0 or less as unsaved.
        /// </summary>
        public int Id { get; set; } = -1;
        public Guid Guid { get; set; } = Guid.NewGuid();
        public int AircraftId { get; set; }
        public int AircraftPositionId { get; set; }
        public int Type { get; set; } = 1;
        public string FileName { get; set; } = "";
        /// <summary>
        /// Starts as an empty array, so the insert and the base64 export get empty content rather
        /// than null.
        /// </summary>
        public byte[] Data { get; set; } = Array.Empty<byte>();
    }

    /// <summary>
    /// The files attached to an aircraft or a position.
    /// </summary>
    public class ListOfBinaryData : List<AircraftBinaryData>
    {
        /// <summary>
        /// Stores the files not stored yet.
        /// </summary>
        public void Save()
        {
            // Only unsaved entries are inserted. A file that is already stored is not updated,
            // even if its data has changed.
            foreach (AircraftBinaryData data in this.Where(d => d.Id <= 0))
            {
                // An id of 0 or less is sent as null, so AircraftId 7 with position 0 is stored as
                // (7, null). The returned value becomes the entry's Id, which stops it being
                // inserted again.
                data.Id = Session.DatabaseConnector.GetInt("INSERT INTO AircraftBinaryData (AircraftId, aircraft_position_id, type, guid, file_name, data) VALUES (@aircraft, @pos, @type, @guid, @name, @data)",
                    data.AircraftId > 0 ? data.AircraftId : null, data.AircraftPositionId > 0 ? data.AircraftPositionId : null, data.Type, data.Guid, data.FileName, data.Data);
            }
        }

        /// <summary>
        /// One export line per file, the content as base64.
        /// </summary>
        public List<string> CreateExportCodeForBinaryData()
        {
            // Both references are exported as guids, and the content is base64, so the bytes
            // {1,2,3} become "AQID".
            return this.Select(d => ExportBasicObject.FillExportCodeWithValues("AircraftBinaryData♠guid♥AircraftId♥aircraft_position_id♥type♥file_name♥data♠@guid♥@AircraftId♥@aircraft_position_id♥@type♥@file_name♥@data",
                d.Guid.ToEmptyString(), ExportBasicObject.GetGuidByColumnReference("AircraftBinaryData", "AircraftId", d.AircraftId, d.Guid),
                ExportBasicObject.GetGuidByColumnReference("AircraftBinaryData", "AircraftPositionId", d.AircraftPositionId, d.Guid),
                d.Type.ToString(), d.FileName, Convert.ToBase64String(d.Data))).ToList();
        }
    }
}

/*
 * Represents one aircraft record and everything hanging off it. It can load its Aircraft row by
 * id, by guid, by registration, or from the list and redux query rows. It holds the operation-time
 * records, the warning limit, the customer and the tree of positions, and writes them back through
 * SaveInternal, DeleteInternal and the export routines. Property setters call DataChange, and the
 * DataHasChanged handler rebuilds the acquisition data given to the position list unless
 * LockAcquisitionData is set. A change to the total operation time flows through
 * OperationTime_OperationTimeChanged into the SinceAI and SinceMO records and into every position.
 * A new date on the SinceAI record arms a copy of the totals into the AtAI record, which happens
 * during the next save.
 */
using AMOfficeShared.Cryptography;
using AMOfficeClassLibrary.Resources;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;
using ERP.Customer;
using SyncAircraft = VallaVo.SyncAircraft;
using Fennotix.AMOffice.Forms.Base;
using Fennotix.Base.User;
using Fennotix.AMOffice.Base.Aircraft.OnlineLogbook;
using AMOfficeShared;
using System.Globalization;
using System.IO;
using Fennotix.Base.GlobalSettings;
using static AMOfficeShared.Logging;
using static AMOfficeDBConnector.DBSession;
using Fennotix.AMOffice.Base.DeviceAndSerial;
using System.Text.Json;
using System.Linq;

namespace Fennotix.AMOffice.Base.Aircraft
{
    /// <summary>
    /// The Id, Guid, _DataChanged flag and DataChange come from BasicObjectExtended. A negative _Id
    /// marks an aircraft that has not been inserted yet, and SaveInternal uses that to choose
    /// INSERT over UPDATE.
    /// </summary>
    public class Aircraft : BasicObjectExtended
    {
        #region declarations
        public enum AIRCRAFT_DATA_TYPE { AIRCRAFT_DATA_JSON, AIRCRAFT_DATA_AMO };

        public const string DATABASE_TABLE_NAME = "Aircraft";
        /// <summary>
        /// The column order here is the index contract for LoadFromArray. There are 57 columns,
        /// with Id at index 0 and is_visible_for_all_users at 56. Adding or reordering a column
        /// means shifting every hard-coded index in LoadFromArray to match.
        /// </summary>
        private const string SQL_SELECT_STRING = @"SELECT Id, Registration, Comment,
            CustomerId, MaintenanceProgram,
            MaintenanceProgIssue, MaintenanceProgDate, OpTimeId,
            OpTimeAtAiId, OpTimeSinceMoId,
            Cy1Name, Cy2Name, Cy3Name, Cy4Name,
            Co1Name, Co2Name, Co3Name, Co4Name,
            Cy1Unit, Cy2Unit, Cy3Unit, Cy4Unit,
            Co1Unit, Co2Unit, Co3Unit, Co4Unit,
            GlobalWarningLimitId, Guid, CreatedBy,
            EditedBy, ShowNumericTimeFormat, AutocheckTCDSNo, OpTimeSinceAiId, CreationDate,
            LastEditDate, IsPattern, IsInCAMO, OnlineAircraftId, AutomaticTransferOnlineLogbookTimes,
            StatusOverviewId, ConstructionTypeId, IsDeactivated, HasOpenItemList, AutocheckManuals, CreatorName, EditorName,
            AutoCheckManufacturer, EASA15bWarnLimit, AcceptManualFromDevice, FixedDateWarnLimit, AcceptTCDSFromDevice,
            IsImported, IsOriginal, IsLimitedEdition, NoOfPrintout, OnlineAircraftRegistration, is_visible_for_all_users FROM Aircraft";

        /// <summary>
        /// Feeds LoadFromListArray by position. Indexes 0 to 15 are Aircraft columns, 16 to 21 are
        /// the six model-position columns, 22 to 33 are the twelve OperationTime columns and 34 to
        /// 40 are the seven Customer columns. The outer joins keep aircraft that have no customer,
        /// no operation time or no position of type 1.
        /// </summary>
        public const string SQL_SELECT_LIST_STRING = @"SELECT Aircraft.id, Aircraft.Registration, Aircraft.Comment,
            Aircraft.IsInCAMO, Aircraft.LastEditDate,
            Aircraft.MaintenanceProgDate, Aircraft.MaintenanceProgIssue, Aircraft.MaintenanceProgram,
            Aircraft.IsImported, Aircraft.IsOriginal, Aircraft.IsLimitedEdition, Aircraft.IsDeactivated,
            Aircraft.ConstructionTypeId, Aircraft.guid, Aircraft.OnlineAircraftRegistration,
            Aircraft.is_visible_for_all_users,
            AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer,
            AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev,
            OperationTime.dated, OperationTime.hour, OperationTime.minute, OperationTime.landings,
            OperationTime.cycle1, OperationTime.cycle2, OperationTime.cycle3, OperationTime.cycle4,
            OperationTime.counter1, OperationTime.counter2, OperationTime.counter3, OperationTime.counter4,
            Customer.firstname, Customer.lastname, Customer.customer_no,
            Customer.street, customer.postalcode, customer.city, customer.country
            FROM Aircraft
            LEFT OUTER JOIN Customer ON Aircraft.CustomerId = Customer.id
            LEFT OUTER JOIN OperationTime ON Aircraft.OpTimeId = OperationTime.id
            LEFT OUTER JOIN AircraftPosition ON Aircraft.id = AircraftPosition.AircraftId AND AircraftPosition.positiontype = 1";

        /// <summary>
        /// Feeds LoadFromListArrayRedux. Five Aircraft columns sit at indexes 0 to 4, followed by
        /// the same six position columns at 5 to 10.
        /// </summary>
        public const string SQL_SELECT_LIST_STRING_REDUX = @"SELECT Aircraft.id, Aircraft.Registration, Aircraft.IsDeactivated, Aircraft.IsLimitedEdition, Aircraft.is_visible_for_all_users,
                AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer,
                AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev
                FROM Aircraft
                LEFT JOIN AircraftPosition ON AircraftPosition.AircraftId = Aircraft.id AND AircraftPosition.positiontype = 1";

        /// <summary>
        /// Starts with the same eleven columns as the redux query, then adds OnlineAircraftId and
        /// the three operation-time ids at indexes 11 to 14.
        /// </summary>
        public const string SQL_SELECT_LIST_STRING_LOGBOOK = @"SELECT Aircraft.id, Aircraft.Registration, Aircraft.IsDeactivated, Aircraft.IsLimitedEdition, Aircraft.is_visible_for_all_users,
                AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer,
                AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev,
                Aircraft.OnlineAircraftId, Aircraft.OpTimeId, Aircraft.OpTimeSinceAiId, Aircraft.OpTimeAtAiId
                FROM Aircraft
                LEFT JOIN AircraftPosition on AircraftPosition.AircraftId = Aircraft.Id AND AircraftPosition.positiontype = 1";

        /// <summary>
        /// Filled in with string.Format by PosCount, so the numeric Id is written into the SQL text
        /// instead of being bound as a parameter.
        /// </summary>
        public const string SQL_SELECT_POSITION_COUNT = "SELECT COUNT(id) FROM AircraftPosition WHERE AircraftId = {0}";
        public const string SQL_SELECT_REGISTRATION = @"SELECT Aircraft.Registration, Aircraft.IsDeactivated FROM Aircraft";
        private const int POS_REGISTRATION = 1;        
        /// <summary>
        /// ATA chapter codes that LoadPositionsFromJSON stamps on propeller and engine device
        /// positions. The engine folders themselves get no ATANo.
        /// </summary>
        private const string ATANO_PROPELLER = "61-00-00";
        private const string ATANO_ENGINE = "72-00-00";

        public int StatusLight { get; set; }
        public bool IsActivated { get; set; }
        public bool IsSelected { get; set; } = false;
        /// <summary>
        /// SetExists sets this from a registration lookup, and LoadFromArray forces it to true
        /// after reading a row.
        /// </summary>
        public bool Exists { get; set; } = false;
        public int Type { get; set; } = 0;        
        public bool IsLimitedEdition { get; set; }
        /// <summary>
        /// When set to true before a load, LoadFromArray skips the warning limit, the four
        /// operation-time records, the position list and the expiry counts. It still loads the
        /// users and the customer.
        /// </summary>
        public bool LoadForComponentTrace { get; set; }
        /// <summary>
        /// ResetAcquisitionData uses this as the acquisition date when
        /// GlobalFunctions.IsValidDateAndNotToday accepts it, and DateTime.Now otherwise.
        /// </summary>
        public DateTime FormEditDate { get; set; }

        public int PosCount
        {
            get
            {
                // Runs a COUNT query on every read. COUNT returns a row even when the aircraft has
                // no positions, so the Rows.Count guard only catches an empty result set.
                List<string[]> Rows = Session.DatabaseConnector.GetRowsAsStringList(string.Format(SQL_SELECT_POSITION_COUNT, Id));
                if (Rows.Count == 0)
                    return 0;
                // Reports one less than the stored row count. Five AircraftPosition rows give 4,
                // and a count of 0 gives -1.
                return int.Parse(Rows[0][0]) - 1;
            }
        }

        /// <summary>
        /// In this class only CountExpiredPositions writes these three counts. It runs only at the
        /// end of LoadFromArray when the load is not for a component trace, so later interval
        /// changes do not update them here.
        /// </summary>
        public int CountMaturedPositions { get; set; }
        public int CountMaturedInTolerancePositions { get; set; }
        public int CountWarnedPositions { get; set; }

        /// <summary>
        /// Optional. CreateExportCode reports progress to it only when it is set.
        /// </summary>
        public BackgroundWorker ExportBackgroundWorker { get; set; }

        /// <summary>
        /// Maps a form type to a printout count. It is written to the NoOfPrintout column through
        /// ToString and read back in LoadFromArray through PopulateFromString.
        /// </summary>
        public DictionarySerializable ListOfPrintoutPerFormType { get; private set; } = new DictionarySerializable();
        /// <summary>
        /// User links for this aircraft. LoadFromArray loads them, and InsertInternal and
        /// UpdateInternal save them after SaveInternal has run.
        /// </summary>
        public ListOfJoinUserAircraft ListOfUser { get; private set; } = new ListOfJoinUserAircraft();
        private readonly ListOfAircraftPosition _ListOfAircraftPosition = new ListOfAircraftPosition();
        /// <summary>
        /// A cache that GetListOfOpTimeRevision fills on first use and CreateOpTimeRevision clears
        /// and refills.
        /// </summary>
        private readonly ListOfAircraftOpTimeRevision _ListOfOperationTimeRevision = new ListOfAircraftOpTimeRevision();

        public ListOfBinaryData ListOfBinaryData { get; private set; } = new ListOfBinaryData();

        private string _Registration = "";
        private string _Comment = "";
        private string _MaintenanceProgram = "";
        private string _MaintenanceProgramIssue = "";
        private string _Cycle1Name = "";
        private string _Cycle2Name = "";
        private string _Cycle3Name = "";
        private string _Cycle4Name = "";
        private string _Counter1Name = "";
        private string _Counter2Name = "";
        private string _Counter3Name = "";
        private string _Counter4Name = "";
        private string _Cycle1Unit = "";
        private string _Cycle2Unit = "";
        private string _Cycle3Unit = "";
        private string _Cycle4Unit = "";
        private string _Counter1Unit = "";
        private string _Counter2Unit = "";
        private string _Counter3Unit = "";
        private string _Counter4Unit = "";

        private bool _IsDeactivated = false;

        /// <summary>
        /// The constructor attaches change handlers to these five objects. The public setters swap
        /// in new objects without moving those handlers across.
        /// </summary>
        private OperationTime _OperationTime;
        private OperationTime _OperationTimeAtAI;
        private OperationTime _OperationTimeSinceAI;
        private OperationTime _OperationTimeSinceMO;
        private OperationTimeInterval _WarningLimit;
        private int _ConstructionTypeId = 0;


        private string _CreatorName = "";
        private string _EditorName = "";

        private DateTime _CreationDate = DateTime.Now;
        private DateTime _MaintenanceProgramDate = default;

        private string _model = string.Empty;

        private bool _ShowNumericTime = false;

        private int _CreatedBy = 0;
        private int _EditedBy = 0;

        private bool _AutocheckTCDSNo = false;

        /// <summary>
        /// Armed by OperationTimeSinceAI_DateChanged and consumed and cleared by SaveInternal.
        /// </summary>
        private bool _OpTimeAtAIWillBeSet = false;

        private DateTime _LastEditDate = default;
        private bool _IsPattern = false;
        private bool _IsInCAMO = false;
        private bool _AutomaticTransferOnlineLogbookTimes = false;
        private int _OnlineAircraftId = 0;
        private int _StatusOverviewId = 0;
        private bool _HasOpenItemList = false;
        private bool _AutoCheckManuals = false;

        private bool _AutoCheckManufacturer = true;
        /// <summary>
        /// The default of 30 applies only until LoadFromArray parses column 47. An unparsable value
        /// there leaves 0, because int.TryParse writes 0 on failure.
        /// </summary>
        private int _EASA15bWarnLimit = 30;
        private bool _AcceptManualFromDevice = true;
        private bool _AcceptTCDSFromDevice = true;

        /// <summary>
        /// The default of 30 holds until LoadFromArray parses column 49. A failed parse sets it to
        /// 0.
        /// </summary>
        private int _FixedDateWarnLimit = 30;        

        /// <summary>
        /// Starts as true, but every loader overwrites it with bool.TryParse, which yields false
        /// for an empty or unparsable column.
        /// </summary>
        private bool _IsVisible4AllUsers = true;
        /// <summary>
        /// Keeps the linked-aircraft warning in OperationTime_OperationTimeChanged to at most one
        /// time per Aircraft instance.
        /// </summary>
        private bool _WasOnlineAircraftWarned = false;

        private DeviceCategory _Category = new DeviceCategory();
        private ERP.Customer.Customer _Customer = new ERP.Customer.Customer();

        /// <summary>
        /// Raised at the end of OperationTime_OperationTimeChanged. The warning message, possibly
        /// empty, is passed as the sender, and the event args are null.
        /// </summary>
        public event OpTimeHasChangedEventHandler OpTimeHasChanged;
        public delegate void OpTimeHasChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised from WarningLimit_DataHasChanged with a null sender and null args.
        /// </summary>
        public event WarningLimitHasChangedEventHandler WarningLimitHasChanged;
        public delegate void WarningLimitHasChangedEventHandler(object sender, EventArgs e);
        #endregion

        #region construction
        /// <summary>
        /// Builds empty operation-time records and a default warning limit, seeds the position
        /// list, and then attaches the change handlers. LockAcquisitionData is true for the whole
        /// setup, so DataChangeInternal does nothing until construction ends.
        /// </summary>
        public Aircraft()
        {
            //Listen to OperationTime functions
            _OperationTime = new OperationTime();
            _OperationTimeAtAI = new OperationTime();
            _OperationTimeSinceAI = new OperationTime();
            _OperationTimeSinceMO = new OperationTime();
            // Each new aircraft starts from the global default warning limit. LoadFromArray
            // replaces it with the stored limit unless the load is for a component trace.
            _WarningLimit = GlobalSettings.GetDefaultWarnLimit();

            LockAcquisitionData = true;
            AircraftAcquisitionData data = new AircraftAcquisitionData
            {
                WarningLimit = _WarningLimit,
                AcquisitionDate = DateTime.Now,
            };
            // The acquisition data here carries only the warning limit and the current time.
            // LoadFromArray and ResetAcquisitionData later hand the list fuller data that includes
            // the operation time and cycle names.
            _ListOfAircraftPosition.LoadWithSerialNotation(this, data);

            DataHasChanged += DataChangeInternal;
            _ListOfAircraftPosition.DataHasChanged += ListOfAircraftPosition_DataHasChanged;
            _OperationTime.OperationTimeChanged += OperationTime_OperationTimeChanged;
            _OperationTimeAtAI.OperationTimeChanged += OperationTimeAtAI_OperationTimeChanged;
            _OperationTimeSinceMO.OperationTimeChanged += OperationTimeSinceMo_OperationTimeChanged;
            _WarningLimit.DataHasChanged += WarningLimit_DataHasChanged;
            _OperationTimeSinceAI.OperationTimeChanged += OperationTimeSinceAI_OperationTimeChanged;
            _OperationTimeSinceAI.DateChanged += OperationTimeSinceAI_DateChanged;
            // Releasing the lock here means that every DataChange after construction rebuilds the
            // acquisition data through DataChangeInternal.
            LockAcquisitionData = false;
        }
        #endregion

        #region properties
        /// <summary>
        /// Setters in this region store the field and then call DataChange. Only IsDeactivated
        /// compares the old and new values, so assigning the same value to the others still counts
        /// as a change.
        /// </summary>
        public int EASA15bWarnLimit
        {
            get => _EASA15bWarnLimit;
            set
            {
                _EASA15bWarnLimit = value;
                DataChange();
            }
        }

        public int FixedDateWarnLimit
        {
            get => _FixedDateWarnLimit;
            set
            {
                _FixedDateWarnLimit = value;
                DataChange();
            }
        }

        public bool AutoCheckManuals
        {
            get => _AutoCheckManuals;
            set
            {
                _AutoCheckManuals = value;
                DataChange();
            }
        }

        public bool AcceptManualFromDevice
        {
            get => _AcceptManualFromDevice;
            set
            {
                _AcceptManualFromDevice = value;
                DataChange();
            }
        }

        public bool AutoCheckManufacturer
        {
            get => _AutoCheckManufacturer;
            set
            {
                _AutoCheckManufacturer = value;
                DataChange();
            }
        }

        /// <summary>
        /// Counts positions where some maturity is exceeded and the position is flagged to ignore
        /// it by customer wish. The count is recomputed on every read.
        /// </summary>
        public int MaturedButIgnoredPositions
        {
            get
            {
                int Count = 0;
                if (_ListOfAircraftPosition == null)
                    return Count;

                foreach (AircraftPosition DevPos in _ListOfAircraftPosition)
                {
                    if (DevPos.AnyMaturityExceeded && DevPos.IgnoreMaturityByCustomerWish)
                        Count++;
                }
                return Count;
            }
        }

        public int ConstructionTypeId
        {
            get => _ConstructionTypeId;
            set
            {
                _ConstructionTypeId = value;
                DataChange();
            }
        }

        /// <summary>
        /// An unchanged value returns before logging. The DB log entry and DataChange therefore
        /// happen only on a real toggle, and the entry records the current registration and user
        /// name.
        /// </summary>
        public bool IsDeactivated
        {
            get => _IsDeactivated;
            set
            {
                if (_IsDeactivated == value)
                    return;

                DBLogger.Info(Registration, Session.GetCurrentUser().Name, "UPDATE", string.Format("Aircraft deactivated: {0}", value));
                _IsDeactivated = value;
                DataChange();
            }
        }

        /// <summary>
        /// CreateOpTimeRevision copies this into each revision it writes.
        /// </summary>
        public bool OpTimeChangeFromOnlineLogbook { get; set; } = false;

        public bool HasOpenItemList
        {
            get => _HasOpenItemList;
            set
            {
                _HasOpenItemList = value;
                DataChange();
            }
        }

        public int OnlineAircraftId
        {
            get => _OnlineAircraftId;
            set
            {
                _OnlineAircraftId = value;
                DataChange();
            }
        }

        /// <summary>
        /// Produces "[registration - model]" from the model position. When there is no model
        /// position it returns an empty string.
        /// </summary>
        public string RegistrationModelInfo
        {
            get
            {
                if (Model == null)
                    return string.Empty;
                return "[" + _Registration + " - " + Model.Model + "]";
            }
        }

        /// <summary>
        /// Falls back to the text stored by SetModel only when there is no model position.
        /// </summary>
        public string ViewModel
        {
            get
            {
                if (Model == null)
                    return _model;
                return Model.Model;
            }
        }

        public bool AutocheckTCDSNo
        {
            get => _AutocheckTCDSNo;
            set
            {
                _AutocheckTCDSNo = value;
                DataChange();
            }
        }

        /// <summary>
        /// Read-only here. LoadFromArray sets it from column 33, and for a new object it holds the
        /// construction time.
        /// </summary>
        public DateTime CreationDate
        {
            get => _CreationDate;
        }

        /// <summary>
        /// Replaces the whole customer object. In contrast, CustomerId below only changes the Id of
        /// the current one.
        /// </summary>
        public ERP.Customer.Customer Customer
        {
            get => _Customer;
            set
            {
                _Customer = value;
                DataChange();
            }
        }

        /// <summary>
        /// Returns an empty string when Customer has been set to null.
        /// </summary>
        public string ViewCustomerFullName
        {
            get
            {
                if (_Customer == null)
                    return string.Empty;
                return _Customer.FullName;
            }
        }

        /// <summary>
        /// Only SetIdGuid sets this.
        /// </summary>
        public bool IsCloned { get; private set; } = false;

        public bool IsInCAMO
        {
            get => _IsInCAMO;
            set
            {
                _IsInCAMO = value;
                DataChange();
            }
        }

        public DateTime LastEditDate { get => _LastEditDate; }

        /// <summary>
        /// While this is true, DataChangeInternal skips ResetAcquisitionData.
        /// </summary>
        public bool LockAcquisitionData { get; set; }
        /// <summary>
        /// The aircraft's model position is the list's FirstAircraftPosition. Many members below
        /// return an empty value or do nothing when it is null.
        /// </summary>
        public AircraftPosition Model
        {
            get
            {
                if (_ListOfAircraftPosition == null)
                    return null;
                return _ListOfAircraftPosition.FirstAircraftPosition;
            }
        }

        public string Comment
        {
            get => _Comment;
            set
            {
                _Comment = value;
                DataChange();
            }
        }

        public string ConstructionType
        {
            get
            {
                // Splits the comma-separated resource text on every read. Ids outside 0 to 4
                // return an empty string; for example, id 2 returns the third entry.
                string[] values = Resources.TxtConstructionTypeList.Split(',');
                if (ConstructionTypeId < 0 || _ConstructionTypeId > 4)
                    return string.Empty;

                return values[_ConstructionTypeId];
            }
        }

        public int CreatedBy
        {
            get => _CreatedBy; 
        }

        /// <summary>
        /// Writes the id into the current Customer object without reloading it. The customer's
        /// other fields keep their old values until LoadFromArray loads the customer again.
        /// </summary>
        public int CustomerId
        {
            get => _Customer.Id;
            set
            {
                _Customer.Id = value;
                DataChange();
            }
        }

        public string Cycle1Name
        {
            get => _Cycle1Name;
            set
            {
                _Cycle1Name = value;
                DataChange();
            }
        }

        public string Cycle1Unit
        {
            get => _Cycle1Unit;
            set
            {
                _Cycle1Unit = value;
                DataChange();
            }
        }

        public string Cycle2Name
        {
            get => _Cycle2Name;
            set
            {
                _Cycle2Name = value;
                DataChange();
            }
        }

        public string Cycle2Unit
        {
            get => _Cycle2Unit;
            set
            {
                _Cycle2Unit = value;
                DataChange();
            }
        }

        public string Cycle3Name
        {
            get => _Cycle3Name;
            set
            {
                _Cycle3Name = value;
                DataChange();
            }
        }

        public string Cycle3Unit
        {
            get => _Cycle3Unit;
            set
            {
                _Cycle3Unit = value;
                DataChange();
            }
        }

        public string Cycle4Name
        {
            get => _Cycle4Name;
            set
            {
                _Cycle4Name = value;
                DataChange();
            }
        }

        public string Cycle4Unit
        {
            get => _Cycle4Unit;
            set
            {
                _Cycle4Unit = value;
                DataChange();
            }
        }

        public string Counter1Name
        {
            get => _Counter1Name;
            set
            {
                _Counter1Name = value;
                DataChange();
            }
        }

        public string Counter1Unit
        {
            get => _Counter1Unit;
            set
            {
                _Counter1Unit = value;
                DataChange();
            }
        }

        public string Counter2Name
        {
            get => _Counter2Name;
            set
            {
                _Counter2Name = value;
                DataChange();
            }
        }

        public string Counter2Unit
        {
            get => _Counter2Unit;
            set
            {
                _Counter2Unit = value;
                DataChange();
            }
        }

        public string Counter3Name
        {
            get => _Counter3Name;
            set
            {
                _Counter3Name = value;
                DataChange();
            }
        }

        public string Counter3Unit
        {
            get => _Counter3Unit;
            set
            {
                _Counter3Unit = value;
                DataChange();
            }
        }

        public string Counter4Name
        {
            get => _Counter4Name;
            set
            {
                _Counter4Name = value;
                DataChange();
            }
        }

        public string Counter4Unit
        {
            get => _Counter4Unit;
            set
            {
                _Counter4Unit = value;
                DataChange();
            }
        }

        public int EditedBy
        {
            get => _EditedBy; 
        }

        public string MaintenanceProgram
        {
            get => _MaintenanceProgram;
            set
            {
                _MaintenanceProgram = value;
                DataChange();
            }
        }

        public DateTime MaintenanceProgramDate
        {
            get => _MaintenanceProgramDate;
            set
            {
                _MaintenanceProgramDate = value;
                DataChange();
            }
        }

        public string MaintenanceProgramIssue
        {
            get => _MaintenanceProgramIssue;
            set
            {
                _MaintenanceProgramIssue = value;
                DataChange();
            }
        }

        /// <summary>
        /// For example, program "P1" with issue "3" gives "P1 Issue 3", and an empty issue gives
        /// just "P1".
        /// </summary>
        public string MaintenanceProgramWithIssue
        {
            get
            {
                if (!string.IsNullOrEmpty(MaintenanceProgramIssue))
                    return MaintenanceProgram + " Issue " + MaintenanceProgramIssue;
                return MaintenanceProgram;
            }
        }

        /// <summary>
        /// The constructor attached OperationTime_OperationTimeChanged to the object held at that
        /// time. A replacement assigned here gets no handler from this class.
        /// </summary>
        public OperationTime OperationTime
        {
            get => _OperationTime;
            set
            {
                _OperationTime = value;
                DataChange();
            }
        }

        public OperationTime OperationTimeAtAI
        {
            get => _OperationTimeAtAI;
            set
            {
                _OperationTimeAtAI = value;
                DataChange();
            }
        }

        public OperationTime OperationTimeSinceMO
        {
            get => _OperationTimeSinceMO;
            set
            {
                _OperationTimeSinceMO = value;
                DataChange();
            }
        }

        public bool OpTimeAtAIWillBeSet { get => _OpTimeAtAIWillBeSet; }

        public ListOfAircraftPosition ListOfAircraftPosition
        {
            get => _ListOfAircraftPosition;
        }

        /// <summary>
        /// Also sets the model position's Description, which CreateAircraftModel and
        /// LoadPositionsFromJSON initialise to the registration.
        /// </summary>
        public string Registration
        {
            get => _Registration;
            set
            {
                _Registration = value;
                if (Model != null)
                    Model.Description = value;
                DataChange();
            }
        }

        public bool ShowMinuteTime
        {
            // This is simply the inverse of ShowNumericTime and has no field of its own.
            get => !_ShowNumericTime;
        }

        public bool ShowNumericTime
        {
            get => _ShowNumericTime;
            set
            {
                _ShowNumericTime = value;
                DataChange();
            }
        }

        public int StatusOverviewId
        {
            get => _StatusOverviewId;
            set
            {
                _StatusOverviewId = value;
                DataChange();
            }
        }

        public OperationTimeInterval WarningLimit
        {
            get => _WarningLimit;
            set
            {
                _WarningLimit = value;
                DataChange();
            }
        }

        /// <summary>
        /// Unlike the other setters, this one and Category do not call DataChange.
        /// </summary>
        public OperationTime OperationTimeSinceAI
        {
            get => _OperationTimeSinceAI;
            set { _OperationTimeSinceAI = value; }
        }

        public bool WasAnnualInspection { get; set; }

        public bool AcceptTCDSFromDevice
        {
            get => _AcceptTCDSFromDevice;
            set
            {
                _AcceptTCDSFromDevice = value;
                DataChange();
            }
        }

        public DeviceCategory Category
        {
            get => _Category;
            set { _Category = value; }
        }

        public string CategoryName
        {
            get
            {
                if (Category != null)
                {
                    // Only German picks NameDE; every other session language gets NameEN.
                    if (Session.Language == AMOfficeShared.Enums.Language.GERMAN)
                        return Category.NameDE;
                    else
                        return Category.NameEN;
                }
                return string.Empty;
            }
        }

        public bool IsVisible4AllUsers
        {
            get => _IsVisible4AllUsers;
            set
            {
                _IsVisible4AllUsers = value;
                DataChange();
            }
        }

        public bool IsImported { get; set; }
        public bool IsOriginal { get; set; }
        public int NoOfEngines { get; set; } = 0;

        /// <summary>
        /// A cycle or counter slot counts as in use when it has either a name or a unit.
        /// </summary>
        public bool Cycle1Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Cycle1Name))
                    return true;
                return !string.IsNullOrEmpty(Cycle1Unit);
            }
        }

        public bool Cycle2Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Cycle2Name))
                    return true;
                return !string.IsNullOrEmpty(Cycle2Unit);
            }
        }

        public bool Cycle3Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Cycle3Name))
                    return true;
                return !string.IsNullOrEmpty(Cycle3Unit);
            }
        }

        public bool Cycle4Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Cycle4Name))
                    return true;
                return !string.IsNullOrEmpty(Cycle4Unit);
            }
        }

        public bool Counter1Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Counter1Name))
                    return true;
                return !string.IsNullOrEmpty(Counter1Unit);
            }
        }

        public bool Counter2Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Counter2Name))
                    return true;
                return !string.IsNullOrEmpty(Counter2Unit);
            }
        }

        public bool Counter3Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Counter3Name))
                    return true;
                return !string.IsNullOrEmpty(Counter3Unit);
            }
        }

        public bool Counter4Visible
        {
            get
            {
                if (!string.IsNullOrEmpty(Counter4Name))
                    return true;
                return !string.IsNullOrEmpty(Counter4Unit);
            }
        }

        /// <summary>
        /// A row shows when its own slot or the slot before it is in use. That offers one free slot
        /// after the last used one: with only cycle 1 named, the cycle 2 row shows, but rows 3 and
        /// 4 do not.
        /// </summary>
        public bool ShowCycle2AtAircraftPage
        {
            get => Cycle2Visible || Cycle1Visible;
        }

        public bool ShowCycle3AtAircraftPage
        {
            get => Cycle3Visible || Cycle2Visible;
        }

        public bool ShowCycle4AtAircraftPage
        {
            get => Cycle4Visible || Cycle3Visible;
        }

        public bool ShowCounter2AtAircraftPage
        {
            get => Counter2Visible || Counter1Visible;
        }

        public bool ShowCounter3AtAircraftPage
        {
            get => Counter3Visible || Counter2Visible;
        }

        public bool ShowCounter4AtAircraftPage
        {
            get => Counter4Visible || Counter3Visible;
        }

        /// <summary>
        /// Read by IsOperationTimeElder. When it is null, that property reports false.
        /// </summary>
        public LogbookAircraft LogbookAircraft { get; set; }

        // Link between local Aircraft and the Online Aircraft / Logbook.
        public string OnlineAircraftRegistration { get; set; }

        /// <summary>
        /// Source data for OnlineAircraftModel, OnlineAircraftOperationTime and NewOperationTime.
        /// When it is null, all three return their empty result.
        /// </summary>
        public SyncAircraft OnlineAircraft { get; set; }

        public bool NewOperationTime
        {
            get
            {
                // Reports whether the linked online aircraft holds newer operation time than the
                // local record. It is false when either side is missing.
                if (_OperationTime == null) return false;
                OperationTime onlineOpTime = OnlineAircraftOperationTime;
                if (onlineOpTime == null) return false;

                // The < comparison uses the OperationTime operator. If that does not return true,
                // the decision falls to the dates.
                if (_OperationTime < onlineOpTime) return true;

                DateTime date = onlineOpTime.Dated;
                // Cuts the online timestamp down to midnight of its day. A local date at 14:00 on
                // the day before the online entry is earlier than that midnight and gives true. A
                // local date at 08:00 on the same day as an online entry at 17:00 gives false.
                DateTime onlineDate = new DateTime(date.Year, date.Month, date.Day);
                return _OperationTime.Dated < onlineDate;
            }
        }

        public string OnlineAircraftModel
        {
            get
            {
                if (OnlineAircraft != null)
                    return OnlineAircraft.Model;
                return string.Empty;
            }
        }

        public OperationTime OnlineAircraftOperationTime
        {
            get
            {
                if (OnlineAircraft == null) return null;

                // When the online record has no change timestamp, today's timestamp is written
                // back into OnlineAircraft itself, so the fallback sticks for later reads.
                if (OnlineAircraft.OperationTimeLastChange == null)
                    OnlineAircraft.OperationTimeLastChange = ProtoHelper.GetTimestamp(DateTime.Today);

                // Prefixing "0" turns an empty value into "0", and "5" into "05", which parses as
                // 5. The remaining cycle and counter arguments start at zero and are filled from
                // the sync lists below.
                OperationTime opTime = new OperationTime(OnlineAircraft.OperationTimeLastChange.ToDateTime(),
                    int.Parse("0" + OnlineAircraft.OperationTimeH.ToString()),
                    int.Parse("0" + OnlineAircraft.OperationTimeM.ToString()),
                    int.Parse("0" + OnlineAircraft.Landings.ToString()),
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0,
                    0);

                // Online cycle entries map by list position to Cycles1 through Cycles4. Entries
                // past the fourth are ignored, and missing entries stay at zero.
                if (OnlineAircraft.ListOfSyncCycles.Count > 0)
                    opTime.Cycles1 = float.Parse("0" + OnlineAircraft.ListOfSyncCycles[0].Value.ToString());

                if (OnlineAircraft.ListOfSyncCycles.Count > 1)
                    opTime.Cycles2 = float.Parse("0" + OnlineAircraft.ListOfSyncCycles[1].Value.ToString());

                if (OnlineAircraft.ListOfSyncCycles.Count > 2)
                    opTime.Cycles3 = float.Parse("0" + OnlineAircraft.ListOfSyncCycles[2].Value.ToString());

                if (OnlineAircraft.ListOfSyncCycles.Count > 3)
                    opTime.Cycles4 = float.Parse("0" + OnlineAircraft.ListOfSyncCycles[3].Value.ToString());

                // Counters get a null check before indexing, while cycles above go straight to
                // Count.
                if (OnlineAircraft.ListOfSyncCounters != null)
                {
                    if (OnlineAircraft.ListOfSyncCounters.Count > 0)
                        opTime.Counter1 = float.Parse("0" + OnlineAircraft.ListOfSyncCounters[0].Value.ToString());

                    if (OnlineAircraft.ListOfSyncCounters.Count > 1)
                        opTime.Counter2 = float.Parse("0" + OnlineAircraft.ListOfSyncCounters[1].Value.ToString());

                    if (OnlineAircraft.ListOfSyncCounters.Count > 2)
                        opTime.Counter3 = float.Parse("0" + OnlineAircraft.ListOfSyncCounters[2].Value.ToString());

                    if (OnlineAircraft.ListOfSyncCounters.Count > 3)
                        opTime.Counter4 = float.Parse("0" + OnlineAircraft.ListOfSyncCounters[3].Value.ToString());
                }
                return opTime;
            }
        }

        public List<AircraftPosition> ComponentsAndMeasuresWithIntervals
        {
            // Builds a fresh list on every read. Demounted positions are skipped, devices are
            // always included, and measures are included only when they have at least one
            // interval.
            get
            {
                List<AircraftPosition> PositionList = new List<AircraftPosition>();
                foreach (AircraftPosition Pos in this.ListOfAircraftPosition)
                {
                    if (Pos.IsDemounted)
                        continue;

                    if ((Pos.Type == (int)AircraftFolder.PositionType.Device) || ((Pos.Type == (int)AircraftFolder.PositionType.Measure) && (Pos.Intervals != null && Pos.Intervals.Count > 0)))
                    {
                        PositionList.Add(Pos);
                    }
                }
                return PositionList;
            }
        }
        #endregion

        #region generic

        /// <summary>
        /// Adopts an id and guid from elsewhere and flags the aircraft as cloned. It raises no
        /// DataChange.
        /// </summary>
        public void SetIdGuid(int myId, Guid myGuid)
        {
            _Id = myId;
            Guid = myGuid;
            IsCloned = true;
        }

        public void ResetAcquisitionData()
        {
            DateTime acquisitionDate = DateTime.Now;
            // A form edit date that is valid and not today wins over the current time, so
            // acquisition data can be backdated to the form.
            if (GlobalFunctions.IsValidDateAndNotToday(FormEditDate))
                acquisitionDate = FormEditDate;

            // The labels start as the bare unit. The checks below append "[name]" only when a name
            // exists, so unit "h" with name "Starts" becomes "h[Starts]", while an empty name
            // leaves just "h".
            AircraftAcquisitionData data = new AircraftAcquisitionData(_WarningLimit, _FixedDateWarnLimit, _OperationTime, _ShowNumericTime, acquisitionDate)
            {
                Cycle1Name = _Cycle1Unit, 
                Cycle2Name = _Cycle2Unit, 
                Cycle3Name = _Cycle3Unit, 
                Cycle4Name = _Cycle4Unit,
                Counter1Name = _Counter1Unit, 
                Counter2Name = _Counter2Unit, 
                Counter3Name = _Counter3Unit, 
                Counter4Name = _Counter4Unit
            };

            if (_Cycle1Name.Length > 0)
                data.Cycle1Name += "[" + _Cycle1Name + "]";

            if (_Cycle2Name.Length > 0)
                data.Cycle2Name += "[" + _Cycle2Name + "]";

            if (_Cycle3Name.Length > 0)
                data.Cycle3Name += "[" + _Cycle3Name + "]";

            if (_Cycle4Name.Length > 0)
                data.Cycle4Name += "[" + _Cycle4Name + "]";


            if (_Counter1Name.Length > 0)
                data.Counter1Name += "[" + _Counter1Name + "]";

            if (_Counter2Name.Length > 0)
                data.Counter2Name += "[" + _Counter2Name + "]";

            if (_Counter3Name.Length > 0)
                data.Counter3Name += "[" + _Counter3Name + "]";

            if (_Counter4Name.Length > 0)
                data.Counter4Name += "[" + _Counter4Name + "]";

            // The whole acquisition data object is handed to the position list, replacing the
            // previous one.
            if (_ListOfAircraftPosition != null)
                _ListOfAircraftPosition.AcquisitionData = data;
        }        

        public void LoadFromListArray(string[] Array)
        {
            // Fills only the fields that SQL_SELECT_LIST_STRING delivers; everything else keeps
            // its current or default value. The indexes must match that query.
            if (Array == null)
                return;

            int.TryParse(Array[0], out _Id);
            // Apostrophes are stripped from the registration. LoadFromArray also trims it, but
            // this loader does not.
            _Registration = Array[1].Replace("'", "");
            _Comment = Array[2];
            bool.TryParse(Array[3], out _IsInCAMO);
            DateTime.TryParse(Array[4], out _LastEditDate);
            DateTime.TryParse(Array[5], out _MaintenanceProgramDate);
            _MaintenanceProgramIssue = Array[6];
            _MaintenanceProgram = Array[7];
            bool.TryParse(Array[8], out bool isImported);
            IsImported = isImported;
            bool.TryParse(Array[9], out bool isOriginal);
            IsOriginal = isOriginal;
            // Index 1 holds the registration, which is the same string that SaveInternal passes
            // when encrypting this flag, and index 10 holds the encrypted value.
            IsLimitedEdition = Array.ReadEncryptedBoolean(1, 10);           
            bool.TryParse(Array[11], out _IsDeactivated);
            int.TryParse(Array[12], out _ConstructionTypeId);
            Guid.TryParse(Array[13], out Guid guid);
            Guid = guid;
            OnlineAircraftRegistration = Array[14];
            bool.TryParse(Array[15], out _IsVisible4AllUsers);

            AircraftPosition GenericPosition = new AircraftPosition();
            // The six joined position columns at 16 to 21 become one model position, added without
            // any database load.
            GenericPosition.LoadFromArrayFromAircraft(Array.Skip(16).Take(6).ToArray());

            _ListOfAircraftPosition.Aircraft = this;
            // The aircraft id is set on the list before the position is added.
            _ListOfAircraftPosition.SetAircraftId(Id);
            _ListOfAircraftPosition.AddPosition(GenericPosition, false);

            // Twelve operation-time columns go to the existing record, and the seven customer
            // columns at 34 to 40 fill the current customer. Neither is loaded from its own table.
            _OperationTime.LoadFromArrayFromAircraft(Array.Skip(22).Take(12).ToArray());
            _Customer.LoadFromArrayFromAircraft(Array.Skip(34).Take(7).ToArray());

            // Adding the position can mark the aircraft as changed, so the flag is cleared last. A
            // freshly listed aircraft therefore reads as unchanged.
            _DataChanged = false;
        }

        public void LoadFromListArrayRedux(string[] Array)
        {
            if (Array == null)
                return;
            // Mirrors LoadFromListArray for the shorter redux query. The encrypted flag at index 3
            // is again paired with the registration at index 1.
            int.TryParse(Array[0], out _Id);
            _Registration = Array[1].Replace("'", "");
            bool.TryParse(Array[2], out _IsDeactivated);
            IsLimitedEdition = Array.ReadEncryptedBoolean(1, 3);
            bool.TryParse(Array[4], out _IsVisible4AllUsers);
                       
            AircraftPosition GenericPosition = new AircraftPosition();
            GenericPosition.LoadFromArrayFromAircraft(Array.Skip(5).Take(6).ToArray());
            _ListOfAircraftPosition.Aircraft = this;
            _ListOfAircraftPosition.SetAircraftId(Id);
            _ListOfAircraftPosition.AddPosition(GenericPosition, false);

            // Cleared last for the same reason as in LoadFromListArray.
            _DataChanged = false;
        }

        public void SetExists()
        {
            // Resets to false first, so a failed or empty lookup leaves Exists false rather than
            // keeping a previous true.
            Exists = false;
            // Matches on the registration field as it currently stands, with no trimming, so a
            // registration that differs only by surrounding spaces does not match.
            if (Session.DatabaseConnector.GetInt("SELECT COUNT(Id) FROM Aircraft WHERE registration=@reg", new object[] { _Registration }) > 0)
            {
                Exists = true;
            }
        }

        public static bool CheckExistsByGuid(Guid checkGuid)
        {
            return Session.DatabaseConnector.GetInt("SELECT COUNT(Id) FROM Aircraft WHERE guid=@guid", new object[] { checkGuid }) > 0;
        }

        public bool IsExistingAircraftLimited(string reg)
        {
            // Reads the stored encrypted flag for the given registration. The decryption below
            // pairs it with this object's current Registration, and the result is stored in
            // IsLimitedEdition as well as returned.
            string igGrpString = Session.DatabaseConnector.GetString("SELECT IsLimitedEdition FROM Aircraft WHERE registration=@registration", new object[] { reg });
            IsLimitedEdition = new string[] { Registration, igGrpString }.ReadEncryptedBoolean(0, 1);

            return IsLimitedEdition;
        }

        public void LoadByRegistration(string reg)
        {
            // Only an id of -1 stops the load; any other value from the lookup is passed on to
            // LoadInternal.
            _Id = Session.DatabaseConnector.GetInt("SELECT Id FROM Aircraft WHERE registration=@registration", new object[] { reg });
            if (_Id == -1)
                return;

            LoadInternal(_Id);
        }

        public static Guid GetGuidByRegistration(string registration)
        {
            // DISTINCT collapses repeated guids across rows that share the registration. The
            // single value comes from whatever GetGuid returns.
            return Session.DatabaseConnector.GetGuid("SELECT distinct(guid) FROM Aircraft WHERE registration=@registration", new object[] { registration });
        }

        public void LoadPositions()
        {
            _ListOfAircraftPosition?.Load(-1);
        }

        public ListOfAircraftOpTimeRevision GetListOfOpTimeRevision()
        {
            // The cache is reused only when it is non-empty. An aircraft without revisions runs
            // the query again on every call.
            if (_ListOfOperationTimeRevision.Count > 0)
                return _ListOfOperationTimeRevision;

            // Rows come back newest first by CreationDate. Only Cycle1 is stored in a revision,
            // not cycles 2 to 4 or the counters.
            List<string[]> Rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT aircraft_id, guid, CreationDate, CreatorName, Dated, Hours, Minutes, Landings, Cycle1, WasAnnualInspection, FromOnlineLogbook FROM AircraftOpTimeRevision WHERE Aircraft_id = @id ORDER BY CreationDate DESC", _Id);
            foreach (string[] Row in Rows)
            {
                AircraftOpTimeRevision OpTimeRev = new AircraftOpTimeRevision();
                OpTimeRev.LoadFromArray(Row);
                _ListOfOperationTimeRevision.Add(OpTimeRev);
            }
            return _ListOfOperationTimeRevision;
        }

        public string CorrectAllTCDSNumbers()
        {
            string PosList = "";
            foreach (AircraftPosition Pos in _ListOfAircraftPosition)
            {
                // Measures and folders are skipped. Because && short-circuits, CorrectTCDSNo runs
                // only for the other types, and a position is listed only when that call returns
                // true.
                if (Pos.Type != (int)AircraftFolder.PositionType.Measure && Pos.Type != (int)AircraftFolder.PositionType.Folder && Pos.CorrectTCDSNo())
                    PosList += Pos.Description + ", ";
            }
            // Drops the trailing ", ", so corrected positions "A" and "B" yield "A, B", and no
            // corrections yield an empty string.
            if (PosList.Length >= 2)
                PosList = PosList.Substring(0, PosList.Length - 2);

            return PosList;
        }

        public void CorrectAircraftTCDSNo()
        {
            AircraftPosition Pos = _ListOfAircraftPosition.FirstAircraftPosition;
            if (Pos == null)
                return;
            Pos.CorrectTCDSNo();
        }

        public string GetNewTCDSNo()
        {
            // Loads the catalogue device on demand. It returns an empty string when the model has
            // no device or when both TCDS number and revision already match.
            AircraftPosition aircraftModel = _ListOfAircraftPosition.FirstAircraftPosition;
            if (aircraftModel != null && aircraftModel.DeviceID > 0)
            {
                if (!aircraftModel.Device.IsLoaded())
                    aircraftModel.Device.Load(aircraftModel.DeviceID);

                // The number is compared trimmed and without regard to case, and the revision
                // exactly. A device with "A.1" revision 5 against a position with "a.1 " revision
                // 4 returns "A.1#5".
                if (!string.Equals(aircraftModel.Device.TcdsNo.Trim(), aircraftModel.TCDSNo.Trim(), StringComparison.InvariantCultureIgnoreCase)
                    || aircraftModel.Device.TcdsRev != aircraftModel.TCDSRev)
                {
                    return aircraftModel.Device.TcdsNo + "#" + aircraftModel.Device.TcdsRev.ToString();
                }
            }
            return string.Empty;
        }

        public string GetNewMaintenanceManual()
        {
            AircraftPosition aircraftModel = _ListOfAircraftPosition.FirstAircraftPosition;
            if (aircraftModel != null)
            {
                if (aircraftModel.DeviceID > 0)
                {
                    if (!aircraftModel.Device.IsLoaded())
                        aircraftModel.Device.Load(aircraftModel.DeviceID);

                    // A device without a manual never proposes a change. Otherwise a different
                    // manual name, ignoring case, or a later device date, comparing only the date
                    // part, produces a proposal.
                    if (!string.IsNullOrEmpty(aircraftModel.Device.MaintenanceManual))
                    {
                        if (!string.Equals(aircraftModel.Device.MaintenanceManual, aircraftModel.MaintenanceManual, StringComparison.InvariantCultureIgnoreCase) || (aircraftModel.Device.MaintenanceManualDate.Date > aircraftModel.MaintenanceManualDate.Date))
                        {
                            // The result is "manual#" followed by the short date, or just
                            // "manual#" when the device date is not valid.
                            string Output = aircraftModel.Device.MaintenanceManual + "#";
                            if (GlobalFunctions.IsValidDate(aircraftModel.Device.MaintenanceManualDate))
                                Output += aircraftModel.Device.MaintenanceManualDate.ToShortDateString();
                            return Output;
                        }
                    }
                }
            }
            return string.Empty;
        }

        public string GetNewMaintenanceManualWebsite()
        {
            AircraftPosition aircraftModel = _ListOfAircraftPosition.FirstAircraftPosition;
            if (aircraftModel != null)
            {
                if (aircraftModel.DeviceID > 0)
                {
                    if (!aircraftModel.Device.IsLoaded())
                        aircraftModel.Device.Load(aircraftModel.DeviceID);

                    // Returns the device's website even when it matches the position's, unlike the
                    // two methods above, which return only differences.
                    return aircraftModel.Device.MaintenanceManualWebsite;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the device's maintenance manual information for the aircraft model position.
        /// </summary>
        public void CorrectAircraftMaintenanceManual()
        {
            AircraftPosition aircraftModel = _ListOfAircraftPosition.FirstAircraftPosition;
            if (aircraftModel == null)
                return;
            if (aircraftModel.DeviceID <= 0)
                return;
            if (!aircraftModel.Device.IsLoaded())
                aircraftModel.Device.Load(aircraftModel.DeviceID);

            // Uses GetNewMaintenanceManual only as a test. Any non-empty proposal copies the
            // trimmed manual name and its date from the device.
            if (!string.IsNullOrEmpty(GetNewMaintenanceManual()))
            {
                aircraftModel.MaintenanceManual = aircraftModel.Device.MaintenanceManual.Trim();
                aircraftModel.MaintenanceManualDate = aircraftModel.Device.MaintenanceManualDate;
                DataChange();
            }
        }

        /// <summary>
        /// Sets the maintenance manual website of the aircraft model position if it is not set yet.
        /// </summary>
        public void CorrectAircraftMaintenanceManualWebsite(string MMWebsite)
        {
            AircraftPosition aircraftModel = _ListOfAircraftPosition.FirstAircraftPosition;
            if (aircraftModel == null)
                return;
            if (aircraftModel.DeviceID <= 0)
                return;

            if (string.IsNullOrEmpty(aircraftModel.MaintenanceManualWebsite))
                aircraftModel.MaintenanceManualWebsite = MMWebsite;

            // DataChange runs even when the website was already set and nothing changed.
            DataChange();
        }

        /// <summary>
        /// Uses the devices' maintenance manual information for all positions with a device.
        /// </summary>
        public string CorrectAllMaintenanceManuals()
        {
            string PosList = "";
            foreach (AircraftPosition Pos in ListOfAircraftPosition)
            {
                if (Pos.DeviceID <= 0)
                    continue;

                if (!Pos.Device.IsLoaded())
                    Pos.Device.Load(Pos.DeviceID);

                // When a position shares the model's device, and the model has a manual name but
                // no valid date, the model's manual is written back to the catalogue device and
                // saved. This runs before the device-to-position copy below, so that copy then
                // sees the model's values.
                if ((Model.DeviceID == Pos.DeviceID) && !string.IsNullOrEmpty(Model.MaintenanceManual) && !GlobalFunctions.IsValidDate(Model.MaintenanceManualDate))
                {
                    if ((Pos.Device.MaintenanceManual.ToUpperInvariant().Trim() != Model.MaintenanceManual.ToUpperInvariant().Trim()) || (Pos.Device.MaintenanceManualDate > Model.MaintenanceManualDate))
                    {
                        Pos.Device.MaintenanceManual = Model.MaintenanceManual;
                        Pos.Device.MaintenanceManualDate = Model.MaintenanceManualDate;
                        Pos.Device.Save();
                    }
                }

                // Pulls the device's manual into the position when the name differs, ignoring case
                // and surrounding spaces, or when the device date is later. Only these positions
                // are listed in the result.
                if (Pos.Device.MaintenanceManual.ToUpperInvariant().Trim() != Pos.MaintenanceManual.ToUpperInvariant().Trim() || Pos.Device.MaintenanceManualDate > Pos.MaintenanceManualDate)
                {
                    Pos.MaintenanceManual = Pos.Device.MaintenanceManual.Trim();
                    Pos.MaintenanceManualDate = Pos.Device.MaintenanceManualDate;
                    DataChange();
                    PosList += Pos.Description + ", ";
                }

                //if website is already set, than don't change it
                if (string.IsNullOrEmpty(Pos.MaintenanceManualWebsite) &&
                    (Pos.MaintenanceManualWebsite ?? "").Trim() != (Pos.Device.MaintenanceManualWebsite ?? "").Trim())
                {
                    Pos.MaintenanceManualWebsite = Pos.Device.MaintenanceManualWebsite;
                    DataChange();
                }
            }
            // Trims the trailing separator the same way CorrectAllTCDSNumbers does.
            if (PosList.Length >= 2)
                PosList = PosList.Substring(0, PosList.Length - 2);

            return PosList;
        }

        public void CopyCyclesCounter(Aircraft sourceAircraft)
        {
            if (sourceAircraft == null)
                return;
            // Fills only the empty names and units from the source, so values already set locally
            // win. Fields are written directly, so no DataChange is raised and the acquisition
            // data is not rebuilt.
            if (string.IsNullOrEmpty(_Cycle1Name))
                _Cycle1Name = sourceAircraft.Cycle1Name;
            if (string.IsNullOrEmpty(_Cycle2Name))
                _Cycle2Name = sourceAircraft.Cycle2Name;
            if (string.IsNullOrEmpty(_Cycle3Name))
                _Cycle3Name = sourceAircraft.Cycle3Name;
            if (string.IsNullOrEmpty(_Cycle4Name))
                _Cycle4Name = sourceAircraft.Cycle4Name;
            if (string.IsNullOrEmpty(_Counter1Name))
                _Counter1Name = sourceAircraft.Counter1Name;
            if (string.IsNullOrEmpty(_Counter2Name))
                _Counter2Name = sourceAircraft.Counter2Name;
            if (string.IsNullOrEmpty(_Counter3Name))
                _Counter3Name = sourceAircraft.Counter3Name;
            if (string.IsNullOrEmpty(_Counter4Name))
                _Counter4Name = sourceAircraft.Counter4Name;
            if (string.IsNullOrEmpty(_Cycle1Unit))
                _Cycle1Unit = sourceAircraft.Cycle1Unit;
            if (string.IsNullOrEmpty(_Cycle2Unit))
                _Cycle2Unit = sourceAircraft.Cycle2Unit;
            if (string.IsNullOrEmpty(_Cycle3Unit))
                _Cycle3Unit = sourceAircraft.Cycle3Unit;
            if (string.IsNullOrEmpty(_Cycle4Unit))
                _Cycle4Unit = sourceAircraft.Cycle4Unit;
            if (string.IsNullOrEmpty(_Counter1Unit))
                _Counter1Unit = sourceAircraft.Counter1Unit;
            if (string.IsNullOrEmpty(_Counter2Unit))
                _Counter2Unit = sourceAircraft.Counter2Unit;
            if (string.IsNullOrEmpty(_Counter3Unit))
                _Counter3Unit = sourceAircraft.Counter3Unit;
            if (string.IsNullOrEmpty(_Counter4Unit))
                _Counter4Unit = sourceAircraft.Counter4Unit;
        }

        public void CopyPositions(Aircraft aircraft, List<AircraftPosition> SourcePositions, AircraftPosition TargetPosition, bool CopySettings, bool CopyPartNo)
        {
            if (aircraft == null)
                return;

            if (SourcePositions == null)
                return;

            if (TargetPosition == null)
                return;

            // Each source position is cloned with the given settings and part-number options. The
            // clones keep the index order of SourcePositions, which the next loop relies on.
            ListOfAircraftPosition CopiedPosList = new ListOfAircraftPosition();
            foreach (AircraftPosition SourcePos in SourcePositions)
            {
                CopiedPosList.Add(SourcePos.Clone(true, CopySettings, CopyPartNo));
            }

            for (int I = 0; I <= SourcePositions.Count - 1; I++)
            {
                // Assumes each clone has the same intervals, in the same order, as its source. The
                // disabled state is carried over, and the last performance is cleared so the copy
                // starts fresh.
                for (int J = 0; J <= SourcePositions[I].Intervals.Count - 1; J++)
                {
                    CopiedPosList[I].Intervals[J].PerformedAndDisabled = SourcePositions[I].Intervals[J].PerformedAndDisabled;
                    CopiedPosList[I].Intervals[J].LastPerformance.ResetAll();
                }
            }

            //Create new Id
            int MinId = -1;
            // Picks the first free id below every existing negative id. Existing ids 10, -1 and -3
            // drive MinId from -1 to -2 and then to -4, so the clones get -4, -5 and so on.
            // Negative ids mark unsaved rows.
            foreach (AircraftPosition PotentialMinPos in ListOfAircraftPosition)
            {
                if (PotentialMinPos.Id <= MinId)
                    MinId = PotentialMinPos.Id - 1;
            }

            foreach (AircraftPosition ClonedPos in CopiedPosList)
            {
                ClonedPos.SetId(MinId);
                // Intervals carry their own PositionId, so they must be updated with the
                // position's new id.
                foreach (MaintenanceInterval Interval in ClonedPos.Intervals)
                {
                    Interval.PositionId = MinId;
                }
                MinId = MinId - 1;
            }

            //Adjust Parent
            foreach (AircraftPosition ClonedPos in CopiedPosList)
            {
                // The lookup goes through the source aircraft's list with the copied set. When it
                // returns a position, the clone hangs under that position's new id; otherwise it
                // hangs under TargetPosition, which is where the top of each copied subtree lands.
                AircraftPosition Parent = aircraft.ListOfAircraftPosition.GetPositionByClonedFromId(ClonedPos.ParentIdBeforeClone, CopiedPosList);
                if (Parent != null)
                    ClonedPos.ParentID = Parent.Id;
                else
                    ClonedPos.ParentID = TargetPosition.Id;
            }

            foreach (AircraftPosition ClonedPos in CopiedPosList)
            {
                ClonedPos.MaintenanceManualDataHasChanged = false;
                // Each clone gets this aircraft's acquisition data before it is added, replacing
                // whatever came from the source.
                ClonedPos.AcquisitionData = ListOfAircraftPosition.AcquisitionData;
                ListOfAircraftPosition.AddPosition(ClonedPos, false);
            }
        }

        public void MovePositions(Aircraft sourceAircraft, List<AircraftPosition> SourcePositions, AircraftPosition TargetPosition)
        {
            if (sourceAircraft == null)
                return;
            if (TargetPosition == null)
                return;
            if (SourcePositions == null)
                return;
            if (SourcePositions.Count == 0)
                return;

            // Unlike CopyPositions, temporary ids start at -1 without scanning this aircraft's
            // existing positions.
            int MinId = -1;
            ListOfAircraftPosition ClonedPositionList = new ListOfAircraftPosition();
            foreach (AircraftPosition Pos in SourcePositions)
            {
                // Both aircraft are updated in the ADSB overview for the moved position: the
                // source with true and this aircraft with false.
                AircraftPosition.DemountMovedPositionInADSBOverview(true, sourceAircraft, Pos);
                AircraftPosition.DemountMovedPositionInADSBOverview(false, this, Pos);
                AircraftPosition Clone = Pos.Clone(false, false, false);
                Clone.IsDemounted = false;
                Clone.AircraftId = Id;
                Clone.Id = MinId;
                MinId--;
                // The original stays in the source aircraft but is flagged as demounted, and the
                // source aircraft is saved right after the loop.
                Pos.IsDemounted = true;
                ClonedPositionList.Add(Clone);
            }
            sourceAircraft.Save();

            //Adjust Parent
            foreach (AircraftPosition ClonedPos in ClonedPositionList)
            {
                AircraftPosition Parent = sourceAircraft.ListOfAircraftPosition.GetPositionByClonedFromId(ClonedPos.ParentIdBeforeClone, ClonedPositionList);
                if (Parent != null)
                    ClonedPos.ParentID = Parent.Id;
                else
                    ClonedPos.ParentID = TargetPosition.Id;

                foreach (MaintenanceInterval Interval in ClonedPos.Intervals)
                {
                    // Cycle- and counter-based intervals restart from an empty operation time. All
                    // other types take this aircraft's current totals dated now.
                    if ((Interval.Type == MaintenanceIntervalType.counter1) || (Interval.Type == MaintenanceIntervalType.counter2) || (Interval.Type == MaintenanceIntervalType.counter3) || (Interval.Type == MaintenanceIntervalType.counter4) ||
                        (Interval.Type == MaintenanceIntervalType.cyclic1) || (Interval.Type == MaintenanceIntervalType.cyclic2) || (Interval.Type == MaintenanceIntervalType.cyclic3) || (Interval.Type == MaintenanceIntervalType.cyclic4))
                    {
                        Interval.LastPerformance = new OperationTime();
                        Interval.AcquisitionData = GetAcquisitionData(null);
                    }
                    else
                    {
                        Interval.LastPerformance.CopyTimes(OperationTime);
                        Interval.LastPerformance.Dated = DateTime.Now;
                        Interval.AcquisitionData = GetAcquisitionData(null);
                    }
                }
            }

            foreach (AircraftPosition ClonedPos in ClonedPositionList)
            {
                // If this aircraft already holds a position with the same device and serial
                // number, that position is remounted and the clone is dropped. This avoids
                // duplicates when a component returns.
                AircraftPosition Pos = ListOfAircraftPosition.GetPositionByDeviceIdAndSerialNo(ClonedPos.DeviceID, ClonedPos.SerialNo);
                if (Pos != null)
                {
                    Pos.IsDemounted = false;
                    continue;
                }
                ListOfAircraftPosition.AddPosition(ClonedPos, true);
            }
        }

        public void UpdateMaturedPositionsToDB()
        {
            _ListOfAircraftPosition.UpdateMaturedPositionsToDB();
        }

        public bool HasAssignedDocuments()
        {
            // Counts only forms with IsVisible = 1. The id is concatenated into the SQL text.
            return Session.DatabaseConnector.GetRowsAsStringList("SELECT id FROM FormHeader WHERE IsVisible = 1 AND AircraftId = " + _Id.ToString()).Count > 0;
        }

        public void AddAvionicFolder()
        {
            // Does nothing when the avionic folder already exists, so repeated calls cannot create
            // a second set.
            if (_ListOfAircraftPosition.AvionicFolderExits)
                return;

            // Unlike ResetAcquisitionData, the brackets are always appended here, so unit "h" with
            // an empty name becomes "h[]".
            AircraftAcquisitionData data = new AircraftAcquisitionData(WarningLimit, FixedDateWarnLimit, OperationTime, ShowNumericTime, DateTime.Now)
            {
                Cycle1Name = _Cycle1Unit + "[" + _Cycle1Name + "]",
                Cycle2Name = _Cycle2Unit + "[" + _Cycle2Name + "]",
                Cycle3Name = _Cycle3Unit + "[" + _Cycle3Name + "]",
                Cycle4Name = _Cycle4Unit + "[" + _Cycle4Name + "]",
                Counter1Name = _Counter1Unit + "[" + _Counter1Name + "]",
                Counter2Name = _Counter2Unit + "[" + _Counter2Name + "]",
                Counter3Name = _Counter3Unit + "[" + _Counter3Name + "]",
                Counter4Name = _Counter4Unit + "[" + _Counter4Name + "]"
            };

            // The folder hangs under the model position, with SpecialFolderType 1 and ATA code
            // 39-00-00. Model must not be null at this point.
            AircraftPosition AvionicGroup = new AircraftPosition(_Id, data)
            {
                Type = (int)AircraftFolder.PositionType.Folder,
                Description = "Avionic",
                SpecialFolderType = 1,
                ATANo = "39-00-00",
                ParentID = Model.Id
            };
            _ListOfAircraftPosition.AddPosition(AvionicGroup, true);

            // Twenty-four default device slots, each created under the folder as a mounted device
            // that is included in every overview and report.
            string[] DefAvionic = new string[] {"Com 1", "Com 2", "NAV 1/GS 1", "NAV 2/GS 2", "ADF",
                        "DME 1", "DME 2", "MKR 1", "MKR 2", "FMS", "XPDR 1", "XPDR 2", "ENC 1", "ENC 2",
                        "Rad. Altimeter", "WX-Radar", "Autopilot", "TCAS 1", "GPWS", "SSFDR", "SSCVR", "ELT",
                        "Audio/Intercom 1", "Audio/Intercom 2"
            };
            foreach (string avionicName in DefAvionic)
            {
                AircraftPosition AvionicPosition = new AircraftPosition(_Id, data)
                {
                    DeactivateOverAllOpTimeCalc = false,
                    ConsiderInADSBOverview = true,
                    ConsiderInMMReport = true,
                    ConsiderInWorkReport = true,
                    ConsiderInOperationTimeOverview = true,
                    Description = avionicName,
                    IsDemounted = false,
                    ParentID = AvionicGroup.Id,
                    Type = (int)AircraftFolder.PositionType.Device
                };
                _ListOfAircraftPosition.AddPosition(AvionicPosition, true);
            }
        }

        public void CreateAircraftModel(string modelString = null)
        {
            // Reuses an existing model position. The model string is applied only when a new
            // position has to be created here.
            AircraftPosition Pos = Model;
            if (Pos == null)
            {
                Pos = new AircraftPosition(_Id, new AircraftAcquisitionData(_WarningLimit, _FixedDateWarnLimit, _OperationTime, _ShowNumericTime, DateTime.Now));
                if (modelString != null)
                    Pos.Model = modelString;
                _ListOfAircraftPosition.AddPosition(Pos, true);
            }
            // Type, ParentID 0 and OrderID 0 are forced even on an existing position, which keeps
            // the model at the root of the tree.
            Pos.Type = (int)AircraftFolder.PositionType.Aircraft;
            Pos.ParentID = 0;
            Pos.OrderID = 0;
            if (string.IsNullOrEmpty(Pos.Description))
                Pos.Description = Registration;
        }

        /// <summary>
        /// This method uses the JSON Array to fill the position list of the aircraft.
        /// </summary>
        /// <param name="JSONString">JSON string to parse</param>
        public void LoadPositionsFromJSON(string JSONString, BackgroundWorker backgroundWorker)
        {
            if (string.IsNullOrEmpty(JSONString))
                return;

            AircraftPosition ParentPosition = null;
            // Eight folder placeholders are built up front: one for the aircraft and seven engine
            // slots. Each has a random id and a new guid so that children can reference them
            // before they are stored.
            AircraftPosition POSAircraft = new AircraftPosition(-1, null);
            AircraftPosition POSEngineCenter = new AircraftPosition(-1, null);
            AircraftPosition POSEngineLeft1 = new AircraftPosition(-1, null);
            AircraftPosition POSEngineLeft2 = new AircraftPosition(-1, null);
            AircraftPosition POSEngineLeft3 = new AircraftPosition(-1, null);
            AircraftPosition POSEngineRight1 = new AircraftPosition(-1, null);
            AircraftPosition POSEngineRight2 = new AircraftPosition(-1, null);
            AircraftPosition POSEngineRight3 = new AircraftPosition(-1, null);
            List<AircraftPosition> EngineList = new List<AircraftPosition>()
            {
                 POSAircraft,
                 POSEngineCenter,
                 POSEngineLeft1,
                 POSEngineLeft2,
                 POSEngineLeft3,
                 POSEngineRight1,
                 POSEngineRight2,
                 POSEngineRight3,
            };

            foreach (AircraftPosition ChildPos in EngineList)
            {
                ChildPos.Type = (int)AircraftFolder.PositionType.Folder;
                ChildPos.SetId(Randomizer.GetRandomPositionId());
                ChildPos.SetGuid(Guid.NewGuid());
            }

            try
            {
                using (JsonDocument document = JsonDocument.Parse(JSONString))
                {
                    // The root must have a "ListOfPositions" object. Each property name is a
                    // category, and its value must carry DeviceName, Id, Manufacturer,
                    // YearOfConstruction and DeviceGuid, because GetProperty throws when any of
                    // them is missing. SerialNo is optional.
                    JsonElement positionListElement = document.RootElement.GetProperty("ListOfPositions");
                    foreach (JsonProperty category in positionListElement.EnumerateObject())
                    {
                        string categoryName = category.Name;
                        JsonElement positionElement = category.Value;

                        string DevName = positionElement.GetProperty("DeviceName").ToString();
                        string position = positionElement.GetProperty("Id").ToString();
                        string manufacturer = positionElement.GetProperty("Manufacturer").ToString();
                        string year = positionElement.GetProperty("YearOfConstruction").ToString();
                        string serialNo = string.Empty;
                        if (positionElement.TryGetProperty("SerialNo", out JsonElement serialItem))
                            serialNo = serialItem.ToString();

                        Device JSONDevice = new Device();
                        // A parseable, non-empty guid selects the device by guid. Otherwise the
                        // device name is used, and the literal "undefined" counts as missing.
                        Guid.TryParse(positionElement.GetProperty("DeviceGuid").ToString(), out Guid deviceGuid);
                        if (deviceGuid == Guid.Empty)
                        {
                            if (DevName == null)
                                throw new Exception(Resources.ImportProgressNoDevice);
                            if (DevName == "undefined")
                                throw new Exception(Resources.ImportProgressNoDevice);
                            if (!JSONDevice.LoadByName(DevName))
                            {
                                backgroundWorker?.ReportProgress(-1, Resources.ImportProgressNoDevice);
                                throw new Exception(Resources.ImportProgressNoDevice);
                            }
                        }
                        else if (!JSONDevice.LoadByGuid(deviceGuid))
                        {
                            backgroundWorker?.ReportProgress(-1, Resources.ImportProgressNoDevice);
                            throw new Exception(Resources.ImportProgressNoDevice);
                        }

                        AircraftPosition ChildPos = new AircraftPosition(-1, null)
                        {
                            Type = (int)AircraftFolder.PositionType.Device,
                            Manufacturer = manufacturer,
                            DeviceID = JSONDevice.Id,
                        };
                        int.TryParse(year, out int yearOfConstruction);
                        ChildPos.YearOfConstruction = yearOfConstruction;
                        ChildPos.SerialNo = serialNo;
                        ChildPos.Model = JSONDevice.Name;
                        ChildPos.TCDSNo = JSONDevice.TcdsNo;
                        ChildPos.TCDSRev = JSONDevice.TcdsRev;
                        // Builds the description from the category name. For example,
                        // "engine_left_1" becomes "Engine Left_1" and then, after the underscore
                        // pass, "Engine Left 1"; "propeller_right_2" becomes "Propeller Right 2".
                        ChildPos.Description = categoryName.Replace("engine_center", "Engine")
                            .Replace("engine_left", "Engine Left")
                            .Replace("engine_right", "Engine Right");
                        ChildPos.Description = ChildPos.Description.Replace("propeller_center", "Propeller")
                            .Replace("propeller_left", "Propeller Left")
                            .Replace("propeller_right", "Propeller Right");
                        ChildPos.Description = ChildPos.Description.Replace("_", " ");

                        // The switch uses the entry's "Id" value, not the category name used for
                        // the description above.
                        switch (position)
                        {
                            case "aircraft":

                                // An "aircraft" entry clears any existing positions. The
                                // placeholder then takes the device data and the registration as
                                // description and becomes the position added below.
                                if (_ListOfAircraftPosition.Count > 0)
                                {
                                    _ListOfAircraftPosition.Clear();
                                    _ListOfAircraftPosition.AddedPositions.Clear();
                                }

                                POSAircraft.Type = (int)AircraftFolder.PositionType.Aircraft;
                                POSAircraft.Manufacturer = ChildPos.Manufacturer;
                                POSAircraft.DeviceID = ChildPos.DeviceID;
                                POSAircraft.YearOfConstruction = ChildPos.YearOfConstruction;
                                POSAircraft.Description = Registration;
                                POSAircraft.Model = ChildPos.Model;
                                POSAircraft.SerialNo = ChildPos.SerialNo;
                                POSAircraft.TCDSNo = ChildPos.TCDSNo;
                                POSAircraft.TCDSRev = ChildPos.TCDSRev;
                                // This case leaves ParentPosition as it was. When the aircraft
                                // entry is the first one, that value is still null, so the
                                // aircraft gets ParentID 0.
                                ChildPos = POSAircraft;
                                break;
                            case "engine_center":
                                ChildPos.ATANo = ATANO_ENGINE;
                                // Each engine case hangs its folder under the aircraft placeholder
                                // and the engine device under the folder.
                                POSEngineCenter.ParentID = POSAircraft.Id;
                                POSEngineCenter.Description = "Engine";
                                ParentPosition = POSEngineCenter;
                                break;
                            case "engine_left_1":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineLeft1.ParentID = POSAircraft.Id;
                                POSEngineLeft1.Description = "Engine Left 1";
                                ParentPosition = POSEngineLeft1;
                                break;
                            case "engine_left_2":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineLeft2.ParentID = POSAircraft.Id;
                                POSEngineLeft2.Description = "Engine Left 2";
                                ParentPosition = POSEngineLeft2;
                                break;
                            case "engine_left_3":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineLeft3.ParentID = POSAircraft.Id;
                                POSEngineLeft3.Description = "Engine Left 3";
                                ParentPosition = POSEngineLeft3;
                                break;
                            case "engine_right_1":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineRight1.ParentID = POSAircraft.Id;
                                POSEngineRight1.Description = "Engine Right 1";
                                ParentPosition = POSEngineRight1;
                                break;
                            case "engine_right_2":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineRight2.ParentID = POSAircraft.Id;
                                POSEngineRight2.Description = "Engine Right 2";
                                ParentPosition = POSEngineRight2;
                                break;
                            case "engine_right_3":
                                ChildPos.ATANo = ATANO_ENGINE;
                                POSEngineRight3.ParentID = POSAircraft.Id;
                                POSEngineRight3.Description = "Engine Right 3";
                                ParentPosition = POSEngineRight3;
                                break;
                            case "propeller_center":
                                // Propellers go into the matching engine folder. That folder gets
                                // its parent and description only when the engine case for the
                                // same slot runs.
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineCenter;
                                break;
                            case "propeller_left_1":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineLeft1;
                                break;
                            case "propeller_left_2":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineLeft2;
                                break;
                            case "propeller_left_3":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineLeft3;
                                break;
                            case "propeller_right_1":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineRight1;
                                break;
                            case "propeller_right_2":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineRight2;
                                break;
                            case "propeller_right_3":
                                ChildPos.ATANo = ATANO_PROPELLER;
                                ParentPosition = POSEngineRight3;
                                break;
                            default:
                                // Unknown position ids go to the top level with ParentID 0.
                                ParentPosition = null;
                                break;
                        }

                        if (ParentPosition != null)
                        {
                            ChildPos.ParentID = ParentPosition.Id;
                            // A folder is added once, on the first child that needs it. Later
                            // children find it by id.
                            if (_ListOfAircraftPosition.GetPositionById(ParentPosition.Id) == null)
                                _ListOfAircraftPosition.AddPosition(ParentPosition, true);
                        }
                        else
                            ChildPos.ParentID = 0;

                        _ListOfAircraftPosition.AddPosition(ChildPos, true);
                    }
                }
            }
            catch (Exception E)
            {
                // Every failure, including the device errors thrown above, is wrapped in a message
                // that includes the full JSON. It is reported to the worker with progress -1 and
                // thrown again as a new Exception.
                string Err = string.Format(CultureInfo.InvariantCulture, Resources.ImportProgressJSONFormat, Environment.NewLine, (E.Message + ": " + Environment.NewLine + JSONString));
                backgroundWorker?.ReportProgress(-1, Err);
                throw new Exception(Err);
            }
        }

        public void UpdatePropertiesFromJSONAircraft(Aircraft JSONAircraft)
        {
            if (JSONAircraft == null)
                return;
            if (JSONAircraft.Model == null)
                return;
            if (Model == null)
                return;

            // Copies device, serial number and year from the imported model. A null serial number
            // on either side compares as empty.
            if (JSONAircraft.Model.DeviceID != Model.DeviceID)
                Model.DeviceID = JSONAircraft.Model.DeviceID;

            if ((JSONAircraft.Model.SerialNo ?? "") != (Model.SerialNo ?? ""))
                Model.SerialNo = JSONAircraft.Model.SerialNo;

            if (JSONAircraft.Model.YearOfConstruction != Model.YearOfConstruction)
                Model.YearOfConstruction = JSONAircraft.Model.YearOfConstruction;

            // Only reached when both models exist. In that case the aircraft is flagged as limited
            // edition, whether or not any field differed.
            IsLimitedEdition = true;
        }

        public List<int> GetOrderedFormTypeList()
        {
            List<int> result = new List<int>();
            // Returns distinct form type ids in ascending order. int.Parse throws on a non-numeric
            // value.
            List<string[]> query = Session.DatabaseConnector.GetRowsAsStringList("SELECT DISTINCT TypeId FROM FormHeader WHERE AircraftId=" + Id.ToString() + " ORDER BY TypeId");
            if (query is null)
                return result;

            if (query.Count == 0)
                return result;

            foreach (string[] Row in query)
            {
                result.Add(int.Parse(Row[0]));
            }
            return result;
        }

        /// <summary>
        /// Creates a list of devices used by the Aircraft's current positions.
        /// Also adds the parent devices of these devices.
        /// </summary>
        public ListOfDevices GetListOfDevices()
        {
            ListOfDevices ResultList = new ListOfDevices();
            // Parent guids are collected across the whole aircraft, so a parent shared by several
            // devices is loaded and added once, without a serial number. Directly used devices are
            // added per position, together with that position's serial number.
            HashSet<Guid> ListOfParentGuid = new HashSet<Guid>();
            foreach (AircraftPosition Position in ListOfAircraftPosition)
            {
                Device Dev = Position.Device;
                if (Dev != null)
                {
                    ResultList.Add(Dev, Position.SerialNo);
                    List<Guid> DevParentGuidList = Dev.LoadListOfParentGuids();
                    foreach (Guid ParentGuid in DevParentGuidList)
                    {
                        if (!ListOfParentGuid.Contains(ParentGuid))
                        {
                            ListOfParentGuid.Add(ParentGuid);
                            Dev = new Device();
                            Dev.LoadByGuid(ParentGuid);
                            ResultList.Add(Dev);
                        }
                    }
                }
            }
            return ResultList;
        }

        public List<string> GetListOfUserDefinedDeviceNames()
        {
            List<string> ResultList = new List<string>();
            foreach (AircraftPosition Position in ListOfAircraftPosition)
            {
                if (Position.DeviceID > 0)
                {
                    // Loads a fresh Device for each position that has a device id. It keeps names
                    // that are non-empty and not fixed, and repeated devices produce repeated
                    // names.
                    Device Dev = new Device();
                    Dev.Load(Position.DeviceID);
                    string DevName = Dev.Name;
                    if (!string.IsNullOrEmpty(DevName) && !Dev.IsFixed)
                        ResultList.Add(DevName);
                }
            }
            return ResultList;
        }

        public bool HasAttachments()
        {
            // Counts every binary data row of the aircraft. ContainsAttachments below counts only
            // rows of type 1.
            return Session.DatabaseConnector.GetInt(string.Format("SELECT COUNT(Id) TypeId FROM AircraftBinaryData WHERE AircraftId={0}", Id)) > 0;
        }

        public bool HasAppointments()
        {
            // Finds appointments through the guids of the forms that belong to this aircraft.
            return Session.DatabaseConnector.GetInt(string.Format(@"SELECT COUNT(Id) FROM SchedulerAppointments WHERE FormHeaderGuid In (SELECT FormHeader.Guid FROM FormHeader INNER JOIN Aircraft ON FormHeader.AircraftId = Aircraft.id WHERE Aircraft.id = {0})", Id.ToString())) > 0;
        }

        public AircraftAcquisitionData GetAcquisitionData(FormHeader formHeader)
        {
            // With a form, the form's operation time and date are used. Without one, the
            // aircraft's current operation time and the current time are used.
            if (formHeader != null)
            {
                return new AircraftAcquisitionData(_WarningLimit, _FixedDateWarnLimit, formHeader.OperationTime, _ShowNumericTime, formHeader.Dated);
            }
            else
            {
                return new AircraftAcquisitionData(_WarningLimit, _FixedDateWarnLimit, _OperationTime, _ShowNumericTime, DateTime.Now);
            }
        }

        public bool HasOperationTimeSet()
        {
            if (_OperationTime == null)
                return false;

            return _OperationTime.IsSet();
        }

        public string GetExportFileName(string targetPath)
        {
            if (targetPath == null)
                return string.Empty;

            // Builds a name of the form "path\registration (yyyy-MM-dd).Aircraft". The backslash
            // is left out when targetPath is empty.
            string exportFilePath = string.Format("{0}{1}{2} ({3}-{4:00}-{5:00}).Aircraft",
                GlobalFunctions.GetValidPathName(targetPath),
                string.IsNullOrEmpty(targetPath) ? "" : @"\",
                GlobalFunctions.GetValidFileName(_Registration),
                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            {
                // Removes the 9-character extension. Each pass raises CopyIndex and, while the
                // name is taken, tries "Left 1.Aircraft", then "Left 2.Aircraft", and so on until
                // an unused name is found.
                string Left = exportFilePath.Substring(0, exportFilePath.Length - ".aircraft".Length);
                int CopyIndex = 0;
                do
                {
                    CopyIndex++;
                    if (System.IO.File.Exists(exportFilePath))
                        exportFilePath = Left + " " + CopyIndex.ToString(CultureInfo.InvariantCulture) + ".Aircraft";
                } while (File.Exists(exportFilePath));
            }

            return exportFilePath;
        }

        public void SetSaveSettings()
        {
            // Rebuilds acquisition data, notifies the session and clears the dirty flag without
            // writing anything to the database.
            ResetAcquisitionData();
            Session.SetAircraftChanged(Registration, "1");
            _DataChanged = false;
        }

        public void SetModel(string mdl)
        {
            _model = mdl;
        }

        public void AddNumberOfPrintoutPerFormType(int formType, int noOfPrintout)
        {
            if (formType < 0)
                return;
            if (noOfPrintout < 0)
                return;

            // Negative inputs are ignored. An identical stored count returns without raising
            // DataChange; a different count replaces the entry. For example, with type 3 stored as
            // 2, calling (3, 2) does nothing, while (3, 4) replaces the value and marks a change.
            if (ListOfPrintoutPerFormType.TryGetValue(formType, out int oldNoOfPrintout))
            {
                if (oldNoOfPrintout == noOfPrintout)
                    return;
                ListOfPrintoutPerFormType.Remove(formType);
            }
            ListOfPrintoutPerFormType.Add(formType, noOfPrintout);
            DataChange();
        }

        public bool IsOperationTimeElder
        {
            get
            {
                if (LogbookAircraft != null)
                {
                    // Compares totals in minutes: logbook 120:30 is 7230 and local 120:15 is 7215,
                    // which gives true. Failing that, a later logbook date also counts.
                    if (LogbookAircraft.Hours * 60 + LogbookAircraft.Minutes > OperationTime.Hours * 60 + OperationTime.Minutes)
                        return true;

                    if (LogbookAircraft.Dated > OperationTime.Dated)
                        return true;
                }

                return false;
            }
        }

        public bool ContainsAttachments()
        {
            // Counts only rows with type 1, unlike HasAttachments above.
            return Session.DatabaseConnector.GetInt("SELECT COUNT(Id) FROM AircraftBinaryData WHERE AircraftId = @aircpId AND type = 1", _Id) > 0;
        }

        public string GetAMPString(bool WithAMPString)
        {
            string MP = string.Empty;
            // An empty program yields an empty string even when an issue or date is set.
            if (!string.IsNullOrEmpty(MaintenanceProgram))
            {
                if (WithAMPString)
                    MP = "AMP: ";
                MP += MaintenanceProgram;
                if (!string.IsNullOrEmpty(MaintenanceProgramIssue))
                {
                    // The check for "Rev" is case-sensitive. Issue "3" becomes ", Rev. 3", while
                    // "Rev 3" is appended as ", Rev 3".
                    if (MaintenanceProgramIssue.Contains("Rev"))
                        MP += ", " + MaintenanceProgramIssue;
                    else
                        MP += ", Rev. " + MaintenanceProgramIssue;
                }
                if (GlobalFunctions.IsValidDate(MaintenanceProgramDate))
                    MP += ((Session.Language == AMOfficeShared.Enums.Language.GERMAN) ? " vom " : " of ") + MaintenanceProgramDate.ToShortDateString();
            }
            return MP;
        }

        public string GetMMString()
        {
            string MM = string.Empty;
            // This local Model shadows the property of the same name but reads the same first
            // aircraft position.
            AircraftPosition Model = _ListOfAircraftPosition.FirstAircraftPosition;
            if (Model == null)
                return MM;

            if (!string.IsNullOrEmpty(Model.MaintenanceManual))
            {
                MM = Model.MaintenanceManual;
                if (GlobalFunctions.IsValidDate(Model.MaintenanceManualDate))
                    MM += ((Session.Language == AMOfficeShared.Enums.Language.GERMAN) ? " vom " : " of ") + Model.MaintenanceManualDate.ToShortDateString();
            }
            return MM;
        }
        #endregion

        #region events
        private void DataChangeInternal()
        {
            // The constructor attaches this to DataHasChanged, so an unlocked change rebuilds the
            // acquisition data for all positions.
            if (LockAcquisitionData)
                return;

            ResetAcquisitionData();
        }

        private void ListOfAircraftPosition_DataHasChanged()
        {
            // Changes inside the position list make the aircraft dirty as well.
            DataChange();
        }

        #endregion

        #region private functions

        public void CreateOpTimeRevision(bool AnnualInspection)
        {
            // Records the current date, hours, minutes, landings and Cycles1, plus the inspection
            // and logbook flags.
            AircraftOpTimeRevision OpTimeRev = new AircraftOpTimeRevision(_Id, _OperationTime.Dated, _OperationTime.Hours, _OperationTime.Minutes, _OperationTime.Landings, _OperationTime.Cycles1, AnnualInspection, OpTimeChangeFromOnlineLogbook);
            OpTimeRev.Save();
            // Clearing the cache first forces GetListOfOpTimeRevision to reread it, so the new row
            // is included.
            _ListOfOperationTimeRevision.Clear();
            GetListOfOpTimeRevision();
        }
        #endregion

        #region The rest

        protected override void LoadInternal(int AircraftId)
        {
            // The row is selected by the _Id field. LoadByRegistration assigns that field just
            // before it calls this method.
            List<string[]> Rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = " + _Id.ToString());
            if (Rows == null)
                return;
            if (Rows.Count == 0)
                return;

            // Only the first row is used. An empty result leaves the object unchanged.
            LoadFromArray(Rows[0]);
        }

        public override void LoadInternal(Guid Guid)
        {
            List<string[]> Rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE guid = @guid",
                Guid);
            if (Rows == null)
                return;
            if (Rows.Count == 0)
                return;

            LoadFromArray(Rows[0]);
        }

        /// <summary>
        /// Indexes follow SQL_SELECT_STRING. Each TryParse writes 0, false or DateTime.MinValue on
        /// failure, so a blank column resets the field rather than keeping its previous value.
        /// </summary>
        public override void LoadFromArray(string[] Array)
        {
            if (Array == null)
                return;

            int.TryParse(Array[0], out _Id);
            // Unlike the list loaders, this one also trims the registration.
            _Registration = Array[1].Replace("'", "").Trim();
            _Comment = Array[2];
            _Customer.Id = 0;
            int.TryParse(Array[3], out int customerId);
            _Customer.Id = customerId;
            _MaintenanceProgram = Array[4];
            _MaintenanceProgramIssue = Array[5];
            _MaintenanceProgramDate = default;
            DateTime.TryParse(Array[6], out _MaintenanceProgramDate);
            int.TryParse(Array[7], out int opTimeId);
            int.TryParse(Array[8], out int opTimeAtAIId);
            int.TryParse(Array[9], out int opTimeSinceMOId);
            _Cycle1Name = Array[10];
            _Cycle2Name = Array[11];
            _Cycle3Name = Array[12];
            _Cycle4Name = Array[13];
            _Counter1Name = Array[14];
            _Counter2Name = Array[15];
            _Counter3Name = Array[16];
            _Counter4Name = Array[17];
            _Cycle1Unit = Array[18];
            _Cycle2Unit = Array[19];
            _Cycle3Unit = Array[20];
            _Cycle4Unit = Array[21];
            _Counter1Unit = Array[22];
            _Counter2Unit = Array[23];
            _Counter3Unit = Array[24];
            _Counter4Unit = Array[25];
            int.TryParse(Array[26], out int warningLimitId);
            // An unparsable guid becomes Guid.Empty. SaveInternal replaces that with a new guid
            // only when inserting.
            Guid.TryParse(Array[27], out Guid guid);
            Guid = guid;

            _CreatedBy = 0;
            int.TryParse(Array[28], out _CreatedBy);
            _EditedBy = 0;
            int.TryParse(Array[29], out _EditedBy);
            _ShowNumericTime = false;
            bool.TryParse(Array[30], out _ShowNumericTime);
            _AutocheckTCDSNo = false;
            bool.TryParse(Array[31], out _AutocheckTCDSNo);
            _CreationDate = default;
            int.TryParse(Array[32], out int opTimeSinceAIId);
            DateTime.TryParse(Array[33], out _CreationDate);
            _LastEditDate = default;
            DateTime.TryParse(Array[34], out _LastEditDate);
            _IsPattern = false;
            bool.TryParse(Array[35], out _IsPattern);
            _IsInCAMO = false;
            bool.TryParse(Array[36], out _IsInCAMO);
            int.TryParse(Array[37], out _OnlineAircraftId);
            _AutomaticTransferOnlineLogbookTimes = false;
            bool.TryParse(Array[38], out _AutomaticTransferOnlineLogbookTimes);
            int.TryParse(Array[39], out _StatusOverviewId);
            int.TryParse(Array[40], out _ConstructionTypeId);
            _IsDeactivated = false;
            bool.TryParse(Array[41], out _IsDeactivated);
            _HasOpenItemList = false;
            bool.TryParse(Array[42], out _HasOpenItemList);
            _AutoCheckManuals = false;
            bool.TryParse(Array[43], out _AutoCheckManuals);
            _CreatorName = Array[44];
            _EditorName = Array[45];
            bool.TryParse(Array[46], out _AutoCheckManufacturer);
            int.TryParse(Array[47], out _EASA15bWarnLimit);
            bool.TryParse(Array[48], out _AcceptManualFromDevice);
            int.TryParse(Array[49], out _FixedDateWarnLimit);
            bool.TryParse(Array[50], out _AcceptTCDSFromDevice);
            bool.TryParse(Array[51], out bool isImported);
            IsImported = isImported;
            bool.TryParse(Array[52], out bool isOriginal);
            IsOriginal = isOriginal;
            // Index 1 is the registration, which is the same string used when the flag was
            // encrypted in SaveInternal.
            IsLimitedEdition = Array.ReadEncryptedBoolean(1, 53);
            ListOfPrintoutPerFormType.PopulateFromString(Array[54]);
            OnlineAircraftRegistration = Array[55];
            bool.TryParse(Array[56], out _IsVisible4AllUsers);
            Exists = true;

            // A component-trace load skips these, so the four operation-time records and the
            // warning limit keep the values they had before.
            if (!LoadForComponentTrace)
                _WarningLimit = new OperationTimeInterval(warningLimitId);

            if (!LoadForComponentTrace)
                _OperationTime.Load(opTimeId);
            if (!LoadForComponentTrace)
                _OperationTimeAtAI.Load(opTimeAtAIId);
            if (!LoadForComponentTrace)
                _OperationTimeSinceMO.Load(opTimeSinceMOId);
            if (!LoadForComponentTrace)
                _OperationTimeSinceAI.Load(opTimeSinceAIId);

            // Brackets are always appended, so a slot with a unit but no name reads "unit[]".
            AircraftAcquisitionData aircraftAcquisitionData = new AircraftAcquisitionData(_WarningLimit, _FixedDateWarnLimit, _OperationTime, _ShowNumericTime, DateTime.Now)
            {
                Cycle1Name = _Cycle1Unit + "[" + _Cycle1Name + "]",
                Cycle2Name = _Cycle2Unit + "[" + _Cycle2Name + "]",
                Cycle3Name = _Cycle3Unit + "[" + _Cycle3Name + "]",
                Cycle4Name = _Cycle4Unit + "[" + _Cycle4Name + "]",
                Counter1Name = _Counter1Unit + "[" + _Counter1Name + "]",
                Counter2Name = _Counter2Unit + "[" + _Counter2Name + "]",
                Counter3Name = _Counter3Unit + "[" + _Counter3Name + "]",
                Counter4Name = _Counter4Unit + "[" + _Counter4Name + "]"
            };

            if (!LoadForComponentTrace)
            {
                _ListOfAircraftPosition.LoadWithSerialNotation(this, aircraftAcquisitionData);

                // Counts are computed here, right after the positions and their intervals are
                // loaded.
                CountExpiredPositions();
            }

            ListOfUser.LoadUser4Aircraft(_Id);

            // Loads the customer by the id read from column 3. A failed parse leaves id 0 for
            // Customer.Load.
            _Customer.Load(_Customer.Id);

            //CUSTFIX: Always show cycles of existing Aircraft
            if (OperationTime.Cycles1 > 0)
                if (!Cycle1Visible)
                    Cycle1Name = Resources.Unknown;

            // Clears the model position's overall operation time after loading.
            Model?.OverallOpTime.ResetAll();

            // The Cycle1Name setter above calls DataChange, so the flag is cleared last to leave a
            // freshly loaded aircraft unchanged.
            _DataChanged = false;
        }

        public static AircraftAcquisitionData GetAcquisitionData(int OpTimeId, int WarnLimitId, int FixedDateWarnLimit)
        {
            // Returns null for id -1. Other ids build acquisition data with ShowNumericTime false
            // and the current time.
            if (OpTimeId == -1)
                return null;

            OperationTime opTime = new OperationTime(OpTimeId);
            return new AircraftAcquisitionData(new OperationTimeInterval(WarnLimitId), FixedDateWarnLimit, opTime, false, DateTime.Now);
        }

        public override void InsertInternal()
        {
            // Both entry points run the same SaveInternal, which picks INSERT or UPDATE by _Id,
            // and then store the user links under the resulting id.
            SaveInternal();
            ListOfUser.Save4Aircraft(_Id);
        }

        public override void UpdateInternal()
        {
            SaveInternal();
            ListOfUser.Save4Aircraft(_Id);
        }

        protected override bool SaveInternal()
        {
            // Without a current user nothing is saved and false is returned. The later steps read
            // that user for creator and editor fields.
            if (Session.GetCurrentUser() == null)
                return false;

            _Registration = Registration.Trim();
            // Captured before the saves below, so a revision can still be written after the
            // records have been stored.
            bool OpTimeChange = _OperationTime.DataChanged || _OperationTimeAtAI.DataChanged || _OperationTimeSinceAI.DataChanged;

            // This uses the flag set by OperationTimeSinceAI_DateChanged. The at-AI record takes
            // the current totals and date before anything is stored, and the flag is cleared so
            // the copy happens once per inspection. WasAnnualInspection is reset after the
            // revision written later in this save, which it marks as an inspection.
            if (_OpTimeAtAIWillBeSet)
            {
                _OperationTimeAtAI.CopyTimes(_OperationTime);
                _OperationTimeAtAI.Dated = _OperationTime.Dated;
                _OpTimeAtAIWillBeSet = false;
            }

            string encryptedIsLimitedEdition = null;
            try
            {
                // The flag is encrypted with the trimmed registration as the second argument. If
                // encryption throws, the column gets null.
                encryptedIsLimitedEdition = SimpleEncryption.SimpleStringEncrypt(IsLimitedEdition.ToString(), _Registration);
            }
            catch (Exception) { }


            if (_Id < 0) //INSERT
            {
                // Linked records are saved first so that their ids exist for the row below. Any id
                // that is not positive is stored as NULL.
                _OperationTime.Save();
                _OperationTimeAtAI.Save();
                _OperationTimeSinceMO.Save();
                _OperationTimeSinceAI.Save();
                _WarningLimit.Save();

                _CreatedBy = Session.GetCurrentUser().Id;
                _CreatorName = Session.GetCurrentUser().GetUserNameForDB;

                if (Guid == Guid.Empty)
                    Guid = Guid.NewGuid();

                // IsOriginal is written as true and CreationDate as the current time. The
                // arguments follow the placeholders one for one, so a new column needs a
                // placeholder and an argument in the same place. The returned value becomes the
                // new _Id.
                _Id = Session.DatabaseConnector.GetInt(@"INSERT INTO Aircraft (Registration, Comment, CustomerId, MaintenanceProgram, MaintenanceProgIssue, MaintenanceProgDate, OpTimeId, OpTimeAtAiId, OpTimeSinceMoId, Cy1Name, Cy2Name, Cy3Name, Cy4Name, Co1Name, Co2Name, Co3Name, Co4Name, Cy1Unit, Cy2Unit, Cy3Unit, Cy4Unit, Co1Unit, Co2Unit, Co3Unit, Co4Unit, GlobalWarningLimitId, Guid, CreatedBy,ShowNumericTimeFormat, AutocheckTCDSNo, OpTimeSinceAiId, CreatorName, IsPattern, IsInCAMO, AutomaticTransferOnlineLogbookTimes, OnlineAircraftId, StatusOverviewId, ConstructionTypeId, IsDeactivated, CreationDate, HasOpenItemList, AutocheckManuals, IsOriginal, AutoCheckManufacturer, EASA15bWarnLimit, AcceptManualFromDevice, FixedDateWarnLimit, AcceptTCDSFromDevice, IsLimitedEdition, NoOfPrintout, is_visible_for_all_users) VALUES (@Reg, @Comm, @CustId, @MaintP,@MaintIss, @MaintDat, @OpTimeId, @OpAiId, @OpMoId, @cy1n, @cy2n, @cy3n, @cy4n, @co1n, @co2n, @co3n, @co4n,@cy1u, @cy2u, @cy3u, @cy4u, @co1u, @co2u, @co3u, @co4u, @LimitId, @guid, @CreBy, @Numeric, @Autocheck, @SinceAi, @CreatorName, @isPatt, @IsInCamo, @AutomaticTransferOnlineLogbookTimes, @OnlineAircraftId, @StatusOverviewId, @ConstructionTypeId, @IsDeactivated, @CreationDate, @HasOpenItemList, @AutocheckManuals, @IsOriginal, @AutoCheckManufacturer, @EASA15bWarnLimit, @AcceptManualFromDevice, @FixedDateWarnLimit, @AcceptTCDSFromDevice, @IsLimitedEdition, @NoOfPrintout, @is_visible_for_all_users)",
                _Registration, _Comment, _Customer.Id > 0 ? (object)_Customer.Id : null, _MaintenanceProgram, _MaintenanceProgramIssue, _MaintenanceProgramDate, _OperationTime.Id > 0 ? (object)_OperationTime.Id : null, _OperationTimeAtAI.Id > 0 ? (object)_OperationTimeAtAI.Id : null, _OperationTimeSinceMO.Id > 0 ? (object)_OperationTimeSinceMO.Id : null, _Cycle1Name, _Cycle2Name, _Cycle3Name, _Cycle4Name, _Counter1Name, _Counter2Name, _Counter3Name, _Counter4Name, _Cycle1Unit, _Cycle2Unit, _Cycle3Unit, _Cycle4Unit, _Counter1Unit, _Counter2Unit, _Counter3Unit, _Counter4Unit, _WarningLimit.Id > 0 ? (object)_WarningLimit.Id : null, Guid, _CreatedBy, _ShowNumericTime, _AutocheckTCDSNo, _OperationTimeSinceAI.Id > 0 ? (object)_OperationTimeSinceAI.Id : null, Session.GetCurrentUser().GetUserNameForDB, _IsPattern, _IsInCAMO, _AutomaticTransferOnlineLogbookTimes, _OnlineAircraftId, _StatusOverviewId, _ConstructionTypeId, _IsDeactivated, DateTime.Now, _HasOpenItemList, _AutoCheckManuals, true, _AutoCheckManufacturer, _EASA15bWarnLimit, _AcceptManualFromDevice, _FixedDateWarnLimit, _AcceptTCDSFromDevice, encryptedIsLimitedEdition, ListOfPrintoutPerFormType.ToString(), _IsVisible4AllUsers);

                AMOLogger.Info("Insert new aircraft {0}, id = {1}, creator = {2}", Registration, _Id, _CreatorName);
                _ListOfAircraftPosition.SetAircraftId(_Id);
                // Positions are saved only after the new aircraft id has been set on the list.
                _ListOfAircraftPosition.Save();
            }
            else
            {
                _OperationTime.Save();
                // Every update marks the AtAI record as an annual inspection before saving it.
                _OperationTimeAtAI.WasAnnualInspection = true;
                _OperationTimeAtAI.Save();
                _OperationTimeSinceAI.Save();
                _OperationTimeSinceMO.Save();
                _WarningLimit.Save();

                _EditedBy = Session.GetCurrentUser().Id;
                _EditorName = Session.GetCurrentUser().GetUserNameForDB;
                AMOLogger.Info("Update aircraft {0}, editor = {1}", Registration, _EditorName);

                // LastEditDate is set to now, while CreatedBy and CreationDate are left untouched.
                // The arguments are again matched to the placeholders in order, ending with the id
                // for the WHERE clause.
                Session.DatabaseConnector.Exec(@"UPDATE Aircraft SET Registration = @reg, Comment = @co, CustomerId = @cuid, MaintenanceProgram = @mpro, MaintenanceProgIssue = @miss, MaintenanceProgDate = @mdat, OpTimeId = @opt, OpTimeAtAiId = @opai, OpTimeSinceMoId = @opmo, Cy1Name = @cy1n, Cy2Name = @cy2n, Cy3Name = @cy3n, Cy4Name = @cy4n, Co1Name = @co1n, Co2Name = @co2n, Co3Name = @co3n, Co4Name = @co4n, Cy1Unit = @cy1u, Cy2Unit = @cy2u, Cy3Unit = @cy3u, Cy4Unit = @cy4u, Co1Unit = @co1u, Co2Unit = @co2u, Co3Unit = @co3u, Co4Unit = @co4u, GlobalWarningLimitId = @wlim, Guid = @guid, EditedBy = @edby, ShowNumericTimeFormat = @Numeric, AutocheckTCDSNo = @Autocheck, OpTimeSinceAiId = @OpSinceAi, IsPattern=@IsPatt, IsInCAMO=@IsInCamo, AutomaticTransferOnlineLogbookTimes=@AutomaticTransferOnlineLogbookTimes, StatusOverviewId=@StatusOverviewId, ConstructionTypeId=@ConstructionTypeId, IsDeactivated=@IsDeactivated, LastEditDate=@Led, HasOpenItemList=@HasOpenItemList, AutocheckManuals=@AutocheckManuals, EditorName=@EditorName, AutoCheckManufacturer=@AutoCheckManufacturer, EASA15bWarnLimit=@EASA15bWarnLimit, AcceptManualFromDevice=@AcceptManualFromDevice, FixedDateWarnLimit=@FixedDateWarnLimit, AcceptTCDSFromDevice=@AcceptTCDSFromDevice, IsLimitedEdition=@IsLimitedEdition, NoOfPrintout = @NoOfPrintout, is_visible_for_all_users=@is_visible_for_all_users WHERE id = @id",
                _Registration, _Comment, _Customer.Id > 0 ? (object)_Customer.Id : null, _MaintenanceProgram, _MaintenanceProgramIssue, _MaintenanceProgramDate, _OperationTime.Id > 0 ? (object)_OperationTime.Id : null, _OperationTimeAtAI.Id > 0 ? (object)_OperationTimeAtAI.Id : null, _OperationTimeSinceMO.Id > 0 ? (object)_OperationTimeSinceMO.Id : null, _Cycle1Name, _Cycle2Name, _Cycle3Name, _Cycle4Name, _Counter1Name, _Counter2Name, _Counter3Name, _Counter4Name, _Cycle1Unit, _Cycle2Unit, _Cycle3Unit, _Cycle4Unit, _Counter1Unit, _Counter2Unit, _Counter3Unit, _Counter4Unit, _WarningLimit.Id > 0 ? (object)_WarningLimit.Id : null, Guid, _EditedBy, _ShowNumericTime, _AutocheckTCDSNo, _OperationTimeSinceAI.Id > 0 ? (object)_OperationTimeSinceAI.Id : null, _IsPattern, _IsInCAMO, _AutomaticTransferOnlineLogbookTimes, _StatusOverviewId, _ConstructionTypeId, _IsDeactivated, DateTime.Now, _HasOpenItemList, _AutoCheckManuals, _EditorName, _AutoCheckManufacturer, _EASA15bWarnLimit, _AcceptManualFromDevice, _FixedDateWarnLimit, _AcceptTCDSFromDevice, encryptedIsLimitedEdition, ListOfPrintoutPerFormType.ToString(), _IsVisible4AllUsers, _Id);

                _ListOfAircraftPosition.SetAircraftId(_Id);
                // Acquisition data is rebuilt before the positions are saved, so the positions see
                // the settings just stored.
                ResetAcquisitionData();
                _ListOfAircraftPosition.Save();
            }

            ListOfBinaryData.Save();

            if (OpTimeChange && _Id > 0)
            {
                // A revision is written only when one of the three tracked records changed and the
                // aircraft has a positive id.
                CreateOpTimeRevision(WasAnnualInspection);
            }
            // Cleared after the revision has taken the flag, so the next save does not mark an
            // inspection again.
            WasAnnualInspection = false;

            Session.SetAircraftChanged(Registration, "1");
            _DataChanged = false;
            // Reports success by whether the aircraft ended up with a positive id.
            return _Id > 0;
        }

        public void SaveCAMODeactivatedInfo()
        {
            // Writes only the CAMO and deactivated columns. An aircraft with a negative id has no
            // row yet and is skipped.
            if (_Id < 0) //INSERT
            {
                return;
            }
            else //UPDATE
            {
                Session.DatabaseConnector.Exec("UPDATE Aircraft SET IsInCamo = @IsInCamo, IsDeactivated=@Deact WHERE id = @id", _IsInCAMO, _IsDeactivated, _Id);
            }
        }

        public void SaveLogbookAircraftLink()
        {
            if (_Id < 0) //INSERT
            {
                return;
            }
            else //UPDATE
            {
                // Writes only the link column, and only for an aircraft that already has a row.
                Session.DatabaseConnector.Exec("UPDATE Aircraft SET OnlineAircraftRegistration = @OnlineAircraftRegistration WHERE id = @id", OnlineAircraftRegistration, _Id);
            }
        }
        protected override void DeleteInternal()
        {
            // Ids of 0 or below have no row, so nothing is removed.
            if (_Id <= 0)
                return;

            DateTime DurationStart = DateTime.Now;

            // Dependent rows, positions and user links are deleted before the aircraft row. The
            // warning limit and the four operation-time records follow afterwards.
            Session.DatabaseConnector.Exec("DELETE FROM AircraftBinaryData WHERE AircraftId = @id", _Id);
            Session.DatabaseConnector.Exec("DELETE FROM AircraftOpTimeRevision WHERE aircraft_id = @id", _Id);
            Session.DatabaseConnector.Exec("DELETE FROM OpenItemList WHERE AircraftId = @id", _Id);

            _ListOfAircraftPosition.DeleteAll();
            ListOfJoinUserAircraft.Delete4Aircraft(_Id);

            Session.DatabaseConnector.Exec("DELETE FROM Aircraft WHERE Id = @id", _Id);

            // The warning limit is deleted only when it has a stored id. The operation-time
            // records are deleted regardless.
            if (_WarningLimit.Id > 0)
                _WarningLimit.Delete();

            _OperationTime.Delete();
            _OperationTimeAtAI.Delete();
            _OperationTimeSinceAI.Delete();
            _OperationTimeSinceMO.Delete();

            AMOLogger.Info("Duration removing aircraft: " + GlobalFunctions.FormatMilliseconds(DateTime.Now - DurationStart));
        }

        public void SetWarningLimitDataHasChangedEvent()
        {
            // The WarningLimit setter does not attach this handler to a new object. This method
            // attaches it, and removing it first keeps it from being attached twice.
            _WarningLimit.DataHasChanged -= WarningLimit_DataHasChanged;
            _WarningLimit.DataHasChanged += WarningLimit_DataHasChanged;
        }
        #endregion

        #region change
        private void OperationTime_OperationTimeChanged(object sender, OperationTimeChangeEvent e)
        {
            if (e == null)
                return;

            string message = "";
            OperationTimeInterval interval = e.interval;

            // The first change on an aircraft linked online sets a warning. Warnings about
            // negative values below overwrite it.
            if (OnlineAircraftId > 0 && !_WasOnlineAircraftWarned)
            {
                message = Resources.WarningLinkedAircraft;
                _WasOnlineAircraftWarned = true;
            }

            // When an AtAI total exists but the SinceAI hours and landings are both zero, SinceAI
            // is rebuilt as total minus AtAI. For example, 500 h total and 480 h at AI give 20 h.
            if (_OperationTimeAtAI.Hours > 0 && _OperationTimeSinceAI.Hours == 0 && _OperationTimeSinceAI.Landings == 0)
            {
                DateTime sinceAIDate = _OperationTimeSinceAI.Dated;
                // This assigns a new object. The constructor's OperationTimeChanged and
                // DateChanged handlers remain on the old one.
                _OperationTimeSinceAI = (_OperationTime - _OperationTimeAtAI).ToOperationTime();
                // Events are locked while the saved date is restored, so assigning Dated does not
                // raise DateChanged. That event would zero all counters and arm an inspection.
                _OperationTimeSinceAI.LockDataChangeEvent = true;
                _OperationTimeSinceAI.LockDateChangedEvent = true;
                _OperationTimeSinceAI.Dated = sinceAIDate;
                _OperationTimeSinceAI.LockDataChangeEvent = false;
                _OperationTimeSinceAI.LockDateChangedEvent = false;
            }
            else
            {
                // Otherwise the latest change reported by Difference() is added to SinceAI.
                // SinceMO gets the same delta only when its hours are non-zero.
                _OperationTimeSinceAI += _OperationTime.Difference();
            }
            if (_OperationTimeSinceMO.Hours != 0)
                _OperationTimeSinceMO += _OperationTime.Difference();

            foreach (AircraftPosition Pos in _ListOfAircraftPosition)
            {
                // Each position recalculates from the change interval carried by the event. Its
                // overall date follows the aircraft date only when that date is already valid.
                Pos.CalculateOperationTimeChanges(interval);
                if (GlobalFunctions.IsValidDate(Pos.OverallOpTime.Dated))
                    Pos.OverallOpTime.Dated = _OperationTime.Dated;
            }

            // Later checks overwrite earlier ones, so a negative Cycles1 wins over hours, and
            // hours wins over landings.
            if (_OperationTimeSinceAI.Landings < 0)
                message = Resources.WarningLandings;
            if (_OperationTimeSinceAI.Hours < 0)
                message = Resources.WarningHours;
            if (_OperationTimeSinceAI.Cycles1 < 0)
                message = Resources.WarningCycles1;

            // Reset only after Difference() has been read above and the positions have been
            // updated.
            _OperationTime.ResetLastChange();

            DataChange();
            // The message travels as the sender, and an empty string means no warning.
            OpTimeHasChanged?.Invoke(message, null);
        }

        private void OperationTimeAtAI_OperationTimeChanged(object sender, OperationTimeChangeEvent e)
        {
            DataChange();
        }

        private void OperationTimeSinceMo_OperationTimeChanged(object sender, OperationTimeChangeEvent e)
        {
            DataChange();
        }

        private void WarningLimit_DataHasChanged()
        {
            DataChange();
            WarningLimitHasChanged?.Invoke(null, null);
        }

        private void OperationTimeSinceAI_OperationTimeChanged(object sender, OperationTimeChangeEvent e)
        {
            DataChange();
        }

        /// <summary>
        /// A new AI date arms SaveInternal to copy the totals into AtAI and marks the next revision
        /// as an inspection. It also zeroes all eleven SinceAI counters.
        /// </summary>
        private void OperationTimeSinceAI_DateChanged()
        {
            _OpTimeAtAIWillBeSet = true;
            WasAnnualInspection = true;
            _OperationTimeSinceAI.Hours = 0;
            _OperationTimeSinceAI.Minutes = 0;
            _OperationTimeSinceAI.Landings = 0;
            _OperationTimeSinceAI.Cycles1 = 0;
            _OperationTimeSinceAI.Cycles2 = 0;
            _OperationTimeSinceAI.Cycles3 = 0;
            _OperationTimeSinceAI.Cycles4 = 0;
            _OperationTimeSinceAI.Counter1 = 0;
            _OperationTimeSinceAI.Counter2 = 0;
            _OperationTimeSinceAI.Counter3 = 0;
            _OperationTimeSinceAI.Counter4 = 0;
            DataChange();
        }

        #endregion

        #region additional functions
        private void CountExpiredPositions()
        {
            // The matured, warned and in-tolerance counts start at zero. Each position is counted
            // once, by the most severe state among its intervals.
            CountMaturedPositions = 0;
            CountWarnedPositions = 0;
            CountMaturedInTolerancePositions = 0;
            foreach (AircraftPosition Pos in _ListOfAircraftPosition)
            {
                bool Exceeded = false;
                bool ExceededButInMargin = false;
                bool Warned = false;
                foreach (MaintenanceInterval Interval in Pos.Intervals)
                {
                    if (Interval.MaturityExceeded)
                        Exceeded = true;
                    else if (Interval.MaturityExceededButInMargin)
                        ExceededButInMargin = true;
                    else if (Interval.WarningLimitExceeded)
                        Warned = true;
                }
                if (Exceeded)
                    CountMaturedPositions += 1;
                if (Warned)
                    CountWarnedPositions += 1;
                if (ExceededButInMargin)
                    CountMaturedInTolerancePositions += 1;
            }
        }
        #endregion

        #region export/import

        public override List<string> CreateExportCode(object header = null)
        {
            // Progress -2 reports the total number of positions before the per-position progress
            // starts at 0.
            ExportBackgroundWorker?.ReportProgress(-2, _ListOfAircraftPosition.Count);

            List<string> Output = new List<string>()
            {
                "# Starting export sequence of aircraft",
                "# Aircraft registration:" + _Registration,
                "# Aircraft guid:" + ModuleExtensionGuid.ToEmptyString(Guid)
            };
            // The four operation-time records and the warning limit are written before the
            // aircraft row, then the positions, then the revisions.
            foreach (string Line in _OperationTime.CreateExportCode())
            {
                Output.Add(Line);
            }

            foreach (string Line in _OperationTimeAtAI.CreateExportCode())
            {
                Output.Add(Line);
            }

            foreach (string Line in _OperationTimeSinceAI.CreateExportCode())
            {
                Output.Add(Line);
            }

            foreach (string Line in _OperationTimeSinceMO.CreateExportCode())
            {
                Output.Add(Line);
            }

            foreach (string Line in _WarningLimit.CreateExportCode())
            {
                Output.Add(Line);
            }

            // The column names, placeholders and values follow one another position by position.
            // Linked ids are passed through GetGuidByColumnReference instead of being written as
            // raw ids. IsImported is written as "True", and ExportedBy as the current user.
            Output.Add(ExportBasicObject.FillExportCodeWithValues(DATABASE_TABLE_NAME + @"♠Registration♥Guid♥IsInCAMO♥AutomaticTransferOnlineLogbookTimes♥OnlineAircraftId♥ConstructionTypeId♥IsDeactivated♥CreationDate♥LastEditDate♥ShowNumericTimeFormat♥AutocheckTCDSNo♥IsPattern♥Comment♥MaintenanceProgram♥MaintenanceProgIssue♥MaintenanceProgDate♥OpTimeId♥OpTimeAtAIId♥OpTimeSinceMoId♥OpTimeSinceAiId♥Cy1Name♥Cy2Name♥Cy3Name♥Cy4Name♥Co1Name♥Co2Name♥Co3Name♥Co4Name♥Cy1Unit♥Cy2Unit♥Cy3Unit♥Cy4Unit♥Co1Unit♥Co2Unit♥Co3Unit♥Co4Unit♥GlobalWarningLimitId♥HasOpenItemList♥AutocheckManuals♥IsImported♥CreatorName♥EditorName♥ExportedBy♥AcceptManualFromDevice♥AcceptTCDSFromDevice♠@Registration♥@Guid♥@IsInCAMO♥@AutomaticTransferOnlineLogbookTimes♥@OnlineAircraftId♥@ConstructionTypeId♥@IsDeactivated♥@CreationDate♥@LastEditDate♥@ShowNumericTimeFormat♥@AutocheckTCDSNo♥@IsPattern♥@Comment♥@MaintenanceProgram♥@MaintenanceProgIssue♥@MaintenanceProgDate♥@OpTimeId♥@OpTimeAtAIId♥@OpTimeSinceMoId♥@OpTimeSinceAiId♥@Cy1Name♥@Cy2Name♥@Cy3Name♥@Cy4Name♥@Co1Name♥@Co2Name♥@Co3Name♥@Co4Name♥@Cy1Unit♥@Cy2Unit♥@Cy3Unit♥@Cy4Unit♥@Co1Unit♥@Co2Unit♥@Co3Unit♥@Co4Unit♥@GlobalWarningLimitId♥@HasOpenItemList♥@AutocheckManuals♥@IsImported♥@CreatorName♥@EditorName♥@ExportedBy♥@AcceptManualFromDevice♥@AcceptTCDSFromDevice",
                _Registration, ModuleExtensionGuid.ToEmptyString(Guid), _IsInCAMO.ToString(), _AutomaticTransferOnlineLogbookTimes.ToString(), _OnlineAircraftId.ToString(), _ConstructionTypeId.ToString(), _IsDeactivated.ToString(), _CreationDate.ToString(), _LastEditDate.ToString(), _ShowNumericTime.ToString(), _AutocheckTCDSNo.ToString(), _IsPattern.ToString(), _Comment, _MaintenanceProgram, _MaintenanceProgramIssue, _MaintenanceProgramDate.ToString(), ExportBasicObject.GetGuidByColumnReference(DATABASE_TABLE_NAME, "OpTimeId", _OperationTime.Id, Guid), ExportBasicObject.GetGuidByColumnReference(DATABASE_TABLE_NAME, "OpTimeAtAIId", _OperationTimeAtAI.Id, Guid), ExportBasicObject.GetGuidByColumnReference(DATABASE_TABLE_NAME, "OpTimeSinceMoId", _OperationTimeSinceMO.Id, Guid), ExportBasicObject.GetGuidByColumnReference(DATABASE_TABLE_NAME, "OpTimeSinceAiId", _OperationTimeSinceAI.Id, Guid), _Cycle1Name, _Cycle2Name, _Cycle3Name, _Cycle4Name, _Counter1Name, _Counter2Name, _Counter3Name, _Counter4Name, _Cycle1Unit, _Cycle2Unit, _Cycle3Unit, _Cycle4Unit, _Counter1Unit, _Counter2Unit, _Counter3Unit, _Counter4Unit, ExportBasicObject.GetGuidByColumnReference(DATABASE_TABLE_NAME, "GlobalWarningLimitId", _WarningLimit.Id, Guid), _HasOpenItemList.ToString(), _AutoCheckManuals.ToString(), "True", _CreatorName, _EditorName, Session.GetCurrentUser().GetUserNameForDB, _AcceptManualFromDevice.ToString(), _AcceptTCDSFromDevice.ToString()));
            IEnumerable<AircraftPosition> SortedOutput;
            try
            {
                // Groups positions by their parent id, with top-level ones keyed by their own id,
                // and then orders them by OrderID within each group.
                SortedOutput = _ListOfAircraftPosition.OrderBy(x => (x.ParentID == 0) ? x.Id : x.ParentID).ThenBy(x => x.OrderID);
            }
            catch (Exception E)
            {
                AMOLogger.Fatal(GlobalFunctions.GetCompleteExceptionMessage(E));
                // If ordering fails, the unsorted list is exported.
                SortedOutput = _ListOfAircraftPosition;
            }
            int CurrentPosition = 0;

            foreach (AircraftPosition Position in SortedOutput)
            {
                // The progress value is the zero-based position index, together with the export
                // status text.
                ExportBackgroundWorker?.ReportProgress(CurrentPosition, AMOfficeClassLibrary.Resources.Resources.ExportAircraft);
                CurrentPosition++;

                foreach (string Line in Position.CreateExportCode())
                {
                    Output.Add(Line);
                }
            }

            foreach (AircraftOpTimeRevision OpTimeRev in GetListOfOpTimeRevision())
            {
                foreach (string Line in OpTimeRev.CreateExportCode())
                {
                    Output.Add(Line);
                }
            }
            Output.Add("# End of export sequence of aircraft");

            return Output;
        }

        public List<string> CreateExportCodeForBinaryData()
        {
            List<string> Output = new List<string>();

            if (ListOfBinaryData == null)
                return Output;

            // Delegates to the binary data list. A null list yields an empty list.
            return ListOfBinaryData.CreateExportCodeForBinaryData();
        }

        public List<string> CreateExportCodeForAppointments()
        {
            List<string> Output = new List<string>();
            // Selects the appointments of all forms belonging to this aircraft. The returned
            // columns line up with Row[0] to Row[15] below, with the guid at index 10.
            string SQLString = "SELECT StartTime, EndTime, AllDay, Subject, Location, Description, Status, Label, ResourceId,\r\nReminderInfo, Guid, LastEditDate, IsDone, Info, CustomerGuid, FormHeaderGuid FROM SchedulerAppointments WHERE FormHeaderGuid IN\r\n(SELECT FormHeader.Guid FROM FormHeader INNER JOIN Aircraft ON FormHeader.AircraftId = Aircraft.id WHERE Aircraft.id = @id)";
            List<string[]> Rows = Session.DatabaseConnector.GetRowsAsStringList(SQLString, _Id);
            foreach (string[] Row in Rows)
            {
                Output.Add("# Starting export sequence of Appointment");
                Output.Add("# Appointment guid:" + Row[10]);

                Output.Add(ExportBasicObject.FillExportCodeWithValues("SchedulerAppointments" + @"♠StartTime♥EndTime♥AllDay♥Subject♥Location♥Description♥Status♥Label♥ResourceId♥ReminderInfo♥Guid♥LastEditDate♥IsDone♥Info♥CustomerGuid♥FormHeaderGuid♠@StartTime♥@EndTime♥@AllDay♥@Subject♥@Location♥@Description♥@Status♥@Label♥@ResourceId♥@ReminderInfo♥@Guid♥@LastEditDate♥@IsDone♥@Info♥@CustomerGuid♥@FormHeaderGuid",
                    Row[0], Row[1], Row[2], Row[3], Row[4], Row[5], Row[6], Row[7], Row[8], Row[9], Row[10], Row[11], Row[12], Row[13], Row[14], Row[15]));
            }
            // Each appointment has its own start marker, but a single end marker follows all of
            // them, and it is written even when there are no appointments.
            Output.Add("# End of export sequence of Appointment");
            return Output;
        }
        #endregion
    }
}

/*
 * Models one node of an aircraft's position tree (aircraft, device, folder or measure) with its
 * identification data, maintenance intervals, operation-time records, documents and ERP articles,
 * and stores it in the AircraftPosition table. Most setters record edits through DataChange, and
 * the change events of intervals, operation times and articles are wired to the same method, so
 * one flag tells whether the node needs writing. LoadInternal or LoadFromArray fills the fields
 * from a row in the column order of SQL_SELECT_STRING, then loads intervals, operation times, the
 * device and the documents. SaveInternal saves the operation times first, then inserts or updates
 * the row, then saves or deletes the child intervals. Read-only properties derive display text,
 * icons, colours and the nearest maturity from the intervals, and CreateExportCode serialises the
 * node together with its dependents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Fennotix.AMOffice.Base.ATANo;
using Fennotix.AMOffice.Base.DeviceAndSerial;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;
using AMOfficeClassLibrary.Resources;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using static AMOfficeShared.Logging;
using ERP.Article;

namespace Fennotix.AMOffice.Base.Aircraft
{
    /// <summary>
    /// Dirty state lives in the base class's _DataChanged flag and DataChange method; most
    /// persisted setters below end with DataChange so that SaveInternal knows the row must be
    /// written.
    /// </summary>
    public class AircraftPosition : BasicObjectExtended
    {
        /// <summary>
        /// Position type code, compared against AircraftFolder.PositionType values; a new position
        /// starts as a device, and LoadFromArrayFromAircraft sets it to 1.
        /// </summary>
        private int _Type = (int)AircraftFolder.PositionType.Device;
        private string _Model = "";
        private string _Manufacturer = "";
        private string _Description = "";
        private string _Comment = "";
        private string _TCDSNo = "";
        private string _SerialNo = "";
        private string _SerialNoPrintout = "";
        private string _PartNo = "";
        private string _ATANo = "";
        /// <summary>
        /// Id of the parent position in the tree, 0 when there is none; on update SaveInternal
        /// writes null for any value of 0 or less.
        /// </summary>
        private int _ParentID;
        /// <summary>
        /// Id of the linked Device record; values of 0 or less mean no device, and DeviceName,
        /// DeviceType, CorrectTCDSNo, Clone and SaveInternal check for a positive value before
        /// using it.
        /// </summary>
        private int _DeviceID;
        private int _YearOfConstruction;
        private int _TCDSRev;
        /// <summary>
        /// Holds an ADSelectionSettingNumbers value from 0 to 3; the database stores it as two
        /// separate Deactivate flags, so LoadFromArray, SaveInternal and CreateExportCode each
        /// convert between the two forms.
        /// </summary>
        private int _ADSelectionSetting;
        private DateTime _MaintenanceManualDate;
        private string _MaintenanceManual = "";
        private string _MaintenanceManualWebsite;
        private bool _DeactivateOverAllOpTimeCalc;
        private bool _IsDemounted;
        private int _EditedBy;
        /// <summary>
        /// Sort position among siblings, read from and written to the TreePosition column; -1 until
        /// set.
        /// </summary>
        private int _OrderID = -1;
        /// <summary>
        /// The three operation-time records belong to this position: InitClass subscribes to their
        /// change events, SaveInternal saves them before the row so their ids can be written, and
        /// DeleteInternal deletes them after the row.
        /// </summary>
        private OperationTime _OpTimeAtRemoval = new OperationTime();
        /// <summary>
        /// Holds a replaced removal time; SaveInternal deletes it from the database once it has a
        /// positive id.
        /// </summary>
        private OperationTime _RemovedOpTimeAtRemoval = new OperationTime();
        private OperationTime _OverallOpTime = new OperationTime();
        /// <summary>
        /// Readonly, unlike the other two, so the handler attached in InitClass stays on this same
        /// instance for the object's lifetime.
        /// </summary>
        private readonly OperationTime _OperationTimeSinceMO = new OperationTime();
        /// <summary>
        /// Intervals taken out by RemoveInterval that already have a database id; SaveInternal
        /// deletes them when saving a device or measure position, and LoadIntervals clears the
        /// list.
        /// </summary>
        private readonly List<MaintenanceInterval> _RemovedIntervals = new List<MaintenanceInterval>();

        /// <summary>
        /// Self-join that brings in the parent position's row, from which the parent description
        /// and ATA number are read.
        /// </summary>
        public const string PARENT_POSITION_JOIN = "LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid";
        /// <summary>
        /// Columns in the exact order LoadFromArray reads them, index 0 (TreePosition) to 41
        /// (parentATANo). The text ends with the join but has no FROM clause; LoadInternal inserts
        /// one by replacing LEFT. A column added here also needs its index in LoadFromArray, and
        /// the fixed slice offsets there start at 42.
        /// </summary>
        public const string SQL_SELECT_STRING = @"SELECT AircraftPosition.TreePosition, AircraftPosition.ParentId, AircraftPosition.PositionType, AircraftPosition.DeviceId,
AircraftPosition.Model, AircraftPosition.Description, AircraftPosition.SerialNo, AircraftPosition.PartNo, AircraftPosition.Manufacturer,
AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev, AircraftPosition.ATANo, AircraftPosition.Comment,
AircraftPosition.DeactivateYearOfConstructionAtADOverview,
AircraftPosition.DeactivateSerialNoAtADOverview, AircraftPosition.DeactivateOverallOpTimeCalculation,
AircraftPosition.IsDemounted, AircraftPosition.EditedBy, AircraftPosition.guid,
AircraftPosition.RemovalOperationTimeID, AircraftPosition.OverallOperationTimeID, AircraftPosition.AircraftId, AircraftPosition.IsSpecialFolder,
AircraftPosition.MaintenanceManual, AircraftPosition.MaintenanceManualDate, AircraftPosition.MaintenanceManualWebsite,
AircraftPosition.IgnoreMaturityByCustomerWish, AircraftPosition.CertificateNo, AircraftPosition.HasTotalOperationTime, AircraftPosition.InstallationDate, AircraftPosition.id,
AircraftPosition.SerialNoPrintout, AircraftPosition.IsImported, AircraftPosition.OpTimeSinceMOId,
AircraftPosition.ConsiderInADSBOverview, AircraftPosition.ConsiderInWorkReport, AircraftPosition.ConsiderInOperationTimeOverview, AircraftPosition.ConsiderInMMReport,
AircraftPosition.maintenance_manual_show_on_footer,
parentPosition.description as parentFolder, parentPosition.atano as parentATANo LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid";

        /// <summary>
        /// Shown in place of an absent value: for the -1 parts count and for total operation times
        /// on positions that do not keep them.
        /// </summary>
        private const string NOT_APPLICABLE = "N/A";

        public object ListOfWorkReportRowHistory { get; set; }

        /// <summary>
        /// Maintenance intervals of this position; LoadIntervals and AddNewInterval fill it and
        /// hook each interval's change event to DataChange, which DataChanged and
        /// AnyIntervalChanged rely on.
        /// </summary>
        public List<MaintenanceInterval> Intervals { get; private set; } = new List<MaintenanceInterval>();

        public string ParentFolderName { get; set; } = "";
        public ListOfAircraftPositionDocument ListOfAircraftPositionDocument { get; } = new ListOfAircraftPositionDocument();
        /// <summary>
        /// Articles assigned to this position, built against the session's article dictionary when
        /// the object is created and filled by LoadAssignedArticles.
        /// </summary>
        public ListOfArticle_AircraftObject ERP_ListOfArticle_AircraftObject { get; private set; } = new ListOfArticle_AircraftObject(true, Session.DictOfArticle);
        public string Registration { get; set; } = "";

        public int ArticleId { get; set; } = -1;

        public string ArticleName { get; set; } = "";

        /// <summary>
        /// -1 means no count is known; ViewPartsCount then shows N/A instead of a number.
        /// </summary>
        public double PartsCount { get; set; } = -1;

        public ListOfBinaryData ListOfBinaryData { get; } = new ListOfBinaryData();

        public int AircraftId { get; set; } = -1;

        /// <summary>
        /// Filled from _DeviceID either eagerly by LoadFromArray or on first use by DeviceName and
        /// DeviceType.
        /// </summary>
        public Device Device { get; set; } = new Device();

        public bool IsImported { get; private set; }

        /// <summary>
        /// value not saved in database, just used for update
        /// </summary>
        public bool IsSelected { get; set; }


        public double PartsMinimumCount { get; set; }

        /// <summary>
        /// value not saved in database
        /// </summary>
        public bool PartsNeed2BeOrdered { get; set; }
        #region Getters

        /// <summary>
        /// Formats with two decimals in the current culture, so a count of 3 becomes "3.00"; only
        /// the exact -1 sentinel becomes N/A, other negative values are formatted as numbers.
        /// </summary>
        public string ViewPartsCount
        {
            get
            {
                if (PartsCount == -1)
                    return NOT_APPLICABLE;
                else
                    return PartsCount.ToString("F2");
            }
        }

        public string ViewPartsMinimumCount
        {
            get
            {
                return PartsMinimumCount.ToString("F2");
            }
        }

        /// <summary>
        /// Falls back to the linked device's name when no model text is set; reading it can
        /// therefore trigger a device load from the database.
        /// </summary>
        public string ModelOrDeviceName
        {
            get
            {
                if (!string.IsNullOrEmpty(_Model))
                    return _Model;
                else
                    return DeviceName;
            }
        }

        /// <summary>
        /// For example model "A" and serial "7" give "A / 7"; without a serial only the model text
        /// is returned.
        /// </summary>
        public string ModelAndSerial
        {
            get
            {
                if (!string.IsNullOrEmpty(_SerialNo))
                    return _Model + " / " + _SerialNo;
                else
                    return _Model;
            }
        }

        /// <summary>
        /// Years below 1900 include the 0 stored for an unknown or rejected year, so such positions
        /// are shown in the warning colour.
        /// </summary>
        public Color YearOfConstructionColor
        {
            get
            {
                if (_YearOfConstruction >= 1900)
                    return Color.White;
                else
                    return Colors.WARNING_RED;
            }
        }

        public bool SetIndependentTime { get; set; }
        public bool SetOperationTime { get; set; }
        public bool SetLandings { get; set; }
        public bool SetCycle1 { get; set; }
        public bool SetCycle2 { get; set; }
        public bool SetCycle3 { get; set; }
        public bool SetCycle4 { get; set; }
        public bool SetCounter1 { get; set; }
        public bool SetCounter2 { get; set; }
        public bool SetCounter3 { get; set; }
        public bool SetCounter4 { get; set; }


        /// <summary>
        /// Set through the write-only Aircraft property and used only to label cycle and counter
        /// totals; while it is null those totals appear as bare numbers.
        /// </summary>
        private Aircraft _Aircraft;

        public Aircraft Aircraft
        {
            set { _Aircraft = value; }
        }

        private string _CertificateNo = "";

        public string CertificateNo
        {
            get => _CertificateNo;
            set
            {
                // Null and empty text count as equal, so swapping one for the other raises no
                // DataChange; the same rule applies to PartNo and SerialNo below.
                if ((value ?? "") == (_CertificateNo ?? ""))
                    return;
                _CertificateNo = value;
                DataChange();
            }
        }

        private bool _IgnoreMaturityByCustomerWish;
        private bool _MaintenanceManualShowOnFooter = true;
        private bool _FolderHasAnyWarningLimitExceeded;
        private bool _FolderHasAnyMaturityExceeded;
        private bool _FolderHasAnyMaturityExceededButInMargin;
        private bool _FolderHasAtLeastOneIntervalDisabled;
        private bool _FolderHasAllIntervalsDisabled;
        private bool _HasTotalOperationTime = false;
        private DateTime _InstallationDate;

        /// <summary>
        /// False for a position without intervals; otherwise true only when every interval has a
        /// work report action.
        /// </summary>
        public bool AllIntervalsHaveWorkreportActionText
        {
            get
            {
                if (Intervals == null || Intervals.Count == 0)
                    return false;
                foreach (var interval in Intervals)
                    if (!interval.WorkReportActionExists)
                        return false;
                return true;
            }
        }

        public int IntervalCount => Intervals.Count;

        public bool IgnoreMaturityByCustomerWish
        {
            get { return _IgnoreMaturityByCustomerWish; }
            set
            {
                _IgnoreMaturityByCustomerWish = value;
                DataChange();
            }
        }

        /// <summary>
        /// Inverse view of the same field as IgnoreMaturityByCustomerWish, so setting either one
        /// changes the other.
        /// </summary>
        public bool ShowStatusOnStartupPage
        {
            get { return !_IgnoreMaturityByCustomerWish; }
            set
            {
                _IgnoreMaturityByCustomerWish = !value;
                DataChange();
            }
        }

        /// <summary>
        /// Folder icons also depend on SpecialFolderType: type 1 gets the bug icon, any other value
        /// the open-folder icon. A type outside the four known ones returns null.
        /// </summary>
        public Image TypeImage16
        {
            get
            {
                if (_Type == (int)AircraftFolder.PositionType.Aircraft)
                    return AMOfficeClassLibrary.Resources.Resources.airplane_16;
                else if (_Type == (int)AircraftFolder.PositionType.Device)
                    return AMOfficeClassLibrary.Resources.Resources.component_16;
                else if (_Type == (int)AircraftFolder.PositionType.Folder && SpecialFolderType != 1)
                    return AMOfficeClassLibrary.Resources.Resources.Open_16x16;
                else if (_Type == (int)AircraftFolder.PositionType.Measure)
                    return AMOfficeClassLibrary.Resources.Resources.measure_16;
                else if (_Type == (int)AircraftFolder.PositionType.Folder && SpecialFolderType == 1)
                    return AMOfficeClassLibrary.Resources.Resources.folder_bug;
                else
                    return null;
            }
        }

        /// <summary>
        /// Exceeded maturity outranks an exceeded warning limit; both checks return false for
        /// demounted positions, which therefore show the OK icon.
        /// </summary>
        public Image StatusImage16
        {
            get
            {
                if (AnyMaturityExceeded)
                    return AMOfficeClassLibrary.Resources.Resources.pos_maturity_exc_16;
                else if (AnyWarningLimitExceeded)
                    return AMOfficeClassLibrary.Resources.Resources.warn_16;
                else
                return AMOfficeClassLibrary.Resources.Resources.pos_maturity_ok_16;
            }
        }

        /// <summary>
        /// The revision is appended only when positive: revision 3 gives the number followed by
        /// "/3", revision 0 gives the number alone.
        /// </summary>
        public string TCDSNoAndRev
        {
            get
            {
                var noAndRev = _TCDSNo;
                if (_TCDSRev > 0)
                    noAndRev = noAndRev + "/" + _TCDSRev.ToString();
                return noAndRev;
            }
        }

        public string TCDSRevision
        {
            get
            {
                if (_TCDSRev < 1) return string.Empty;
                return _TCDSRev.ToString();
            }
            set
            {
                // Text that is not a whole number sets the revision to 0, which the getter then
                // shows as empty text.
                int.TryParse(value, out _TCDSRev);
                DataChange();
            }
        }

        public string ViewYearOfConstruction
        {
            get
            {
                if (_YearOfConstruction < 1900) return string.Empty;
                return _YearOfConstruction.ToString();
            }
            // A year of 1900 or later is stored; a parsed year below 1900 returns with the old
            // value kept; text that does not parse, or null, throws inside the try and resets the
            // year to 0. This setter raises no DataChange.
            set
            {
                try
                {
                    if (int.Parse(value) >= 1900)
                        _YearOfConstruction = int.Parse(value);
                    return;
                }
                catch { }
                _YearOfConstruction = 0;
            }
        }

        public string MaintenanceManual
        {
            get { return _MaintenanceManual; }
            set
            {
                _MaintenanceManual = value;
                MaintenanceManualDataHasChanged = true;
                DataChange();
            }
        }

        /// <summary>
        /// Raised by the MaintenanceManual, MaintenanceManualDate and MaintenanceManualWebsite
        /// setters; nothing in this class sets it back to false.
        /// </summary>
        public bool MaintenanceManualDataHasChanged { get; set; }

        public DateTime MaintenanceManualDate
        {
            get { return _MaintenanceManualDate; }
            set
            {
                _MaintenanceManualDate = value;
                MaintenanceManualDataHasChanged = true;
                DataChange();
            }
        }

        public string MaintenanceManualWebsite
        {
            get { return _MaintenanceManualWebsite; }
            set
            {
                _MaintenanceManualWebsite = value;
                MaintenanceManualDataHasChanged = true;
                DataChange();
            }
        }

        /// <summary>
        /// The date is appended in day/abbreviated-month/year form only when
        /// GlobalFunctions.IsValidDate accepts it, so an unset date leaves the manual text on its
        /// own.
        /// </summary>
        public string MaintenanceManualWithDateEN
        {
            get
            {
                if (GlobalFunctions.IsValidDate(new DateTime?(MaintenanceManualDate)))
                    return MaintenanceManual + " from " + MaintenanceManualDate.ToString("dd/MMM/yyyy");
                return MaintenanceManual;
            }
        }

        public int ADSelectionSetting
        {
            get { return _ADSelectionSetting; }
            set
            {
                _ADSelectionSetting = value;
                DataChange();
            }
        }

        /// <summary>
        /// Settings 1 and 2, where one field is hidden, share light yellow; 3, where both are
        /// hidden, is misty rose; 0 or any unknown value is white.
        /// </summary>
        public Color ADSelectionSettingBGColor
        {
            get
            {
                switch (_ADSelectionSetting)
                {
                    case (int)ADSelectionSettingNumbers.YearOfConstDeactivated:
                        return Color.LightYellow;
                    case (int)ADSelectionSettingNumbers.SerialNumberDeactivated:
                        return Color.LightYellow;
                    case (int)ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated:
                        return Color.MistyRose;
                    default:
                        return Color.White;
                }
            }
        }

        public string ADSelectionSettingText
        {
            get
            {
                switch (_ADSelectionSetting)
                {
                    case (int)ADSelectionSettingNumbers.YearOfConstDeactivated:
                        return Resources.ADSettingYearOfConstDeactivated;
                    case (int)ADSelectionSettingNumbers.SerialNumberDeactivated:
                        return Resources.ADSettingSerialNumberDeactivated;
                    case (int)ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated:
                        return Resources.ADSettingYearOfConstAndSerialDeactivated;
                    default:
                        return Resources.ADSettingAllActive;
                }
            }
        }

        /// <summary>
        /// False for settings 1 and 3, the two where the year of construction is deactivated for
        /// the AD overview.
        /// </summary>
        public bool ConsiderYearOfConstruction
        {
            get
            {
                if (_ADSelectionSetting == (int)ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated)
                    return false;
                if (_ADSelectionSetting == (int)ADSelectionSettingNumbers.YearOfConstDeactivated)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// False for settings 2 and 3, the two where the serial number is deactivated.
        /// </summary>
        public bool ConsiderSerialNo
        {
            get
            {
                if (_ADSelectionSetting == (int)ADSelectionSettingNumbers.SerialNumberDeactivated)
                    return false;
                if (_ADSelectionSetting == (int)ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Value 3 is the combination of 1 and 2; when saved it sets both Deactivate columns to
        /// true.
        /// </summary>
        public enum ADSelectionSettingNumbers
        {
            AllActive = 0,
            YearOfConstDeactivated = 1,
            SerialNumberDeactivated = 2,
            YearOfConstAndSerialDeactivated = 3,
        }

        private AircraftAcquisitionData _AircraftAcquisitionData;

        /// <summary>
        /// Assigning pushes the same object to every interval currently in the list; intervals
        /// created later receive it from the field in AddNewInterval or LoadIntervals.
        /// </summary>
        public AircraftAcquisitionData AcquisitionData
        {
            get { return _AircraftAcquisitionData; }
            set
            {
                _AircraftAcquisitionData = value;
                foreach (var interval in Intervals)
                    interval.AcquisitionData = value;
            }
        }

        /// <summary>
        /// Property get returns the ATANo as viewable text.
        /// Property set formats the string to the format
        /// "xx-xx-xx".
        /// </summary>
        public string ATANo
        {
            // Hyphens are stripped only from the returned text when ShowATANoWithHyphen is off;
            // the stored field is not changed.
            get
            {
                if (!Session.GlobalSettings.ShowATANoWithHyphen)
                    return _ATANo.Replace("-", "");
                return _ATANo;
            }
            set
            {
                // Formatting happens before the comparison, so input that formats to the already
                // stored value raises no DataChange.
                var formattedATANo = Fennotix.AMOffice.Base.ATANo.ATANo.FormatATANo(value);
                if (_ATANo != formattedATANo)
                {
                    _ATANo = formattedATANo;
                    DataChange();
                }
            }
        }
        
        public int ParentIdBeforeClone { get; set; }

        public string Comment
        {
            get { return _Comment; }
            set
            {
                _Comment = value;
                DataChange();
            }
        }

        /// <summary>
        /// Unsaved edits in any interval count as a change of the position even while the
        /// position's own flag is clear.
        /// </summary>
        public override bool DataChanged
        {
            get
            {
                if (AnyIntervalChanged)
                    return true;
                return _DataChanged;
            }
        }

        /// <summary>
        /// Yes, if overall times should not be calculated, after operation times been changed
        /// </summary>
        public bool DeactivateOverAllOpTimeCalc
        {
            get { return _DeactivateOverAllOpTimeCalc; }
            set
            {
                _DeactivateOverAllOpTimeCalc = value;
                DataChange();
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                DataChange();
            }
        }

        public int DeviceID
        {
            get { return _DeviceID; }
            set
            {
                if (value != _DeviceID)
                {
                    _DeviceID = value;
                    DataChange();
                }
            }
        }

        bool _ConsiderInADSBOverview = true;
        public bool ConsiderInADSBOverview
        {
            get { return _ConsiderInADSBOverview; }
            set
            {
                // Setting the same value again returns early without raising DataChange.
                if (_ConsiderInADSBOverview == value)
                    return;
                _ConsiderInADSBOverview = value;
                DataChange();
            }
        }

        bool _ConsiderInWorkReport = true;
        public bool ConsiderInWorkReport
        {
            get { return _ConsiderInWorkReport; }
            set
            {
                if (_ConsiderInWorkReport == value)
                    return;
                _ConsiderInWorkReport = value;
                DataChange();
            }
        }
        bool _ConsiderInOperationTimeOverview = true;
        public bool ConsiderInOperationTimeOverview
        {
            get { return _ConsiderInOperationTimeOverview; }
            set
            {
                if (_ConsiderInOperationTimeOverview == value)
                    return;
                _ConsiderInOperationTimeOverview = value;
                DataChange();
            }
        }
        bool _ConsiderInMMReport = true;
        public bool ConsiderInMMReport
        {
            get { return _ConsiderInMMReport; }
            set
            {
                _ConsiderInMMReport = value;
                DataChange();
            }
        }

        public bool IsDemounted
        {
            get
            {
                return _IsDemounted;
            }
            set
            {
                // Demounting clears all four Consider flags and sets IgnoreMaturityByCustomerWish;
                // mounting again does the opposite. The fields are written directly instead of
                // through their setters, so a single DataChange covers all of them, and any
                // earlier manual choice for those flags is overwritten.
                if (value != _IsDemounted)
                {
                    _IsDemounted = value;
                    _ConsiderInADSBOverview = !value;
                    _ConsiderInWorkReport = !value;
                    _ConsiderInOperationTimeOverview = !value;
                    _ConsiderInMMReport = !value;
                    _IgnoreMaturityByCustomerWish = value;

                    DataChange();
                }
            }
        }

        public bool IsNotDemounted => !_IsDemounted;


        public int EditedBy
        {
            get { return _EditedBy; }
        }

        public int SpecialFolderType { get; set; }

        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                _Manufacturer = value;
                DataChange();
            }
        }

        public string Model
        {
            get { return _Model; }
            set
            {
                // The previous lock state is saved and restored rather than simply cleared, so a
                // lock the caller already holds stays in place; DataChange is then called once
                // after the interval updates.
                var currentSetting = LockDataChangeEvent;
                LockDataChangeEvent = true;
               
                _Model = value;
                foreach (var interval in Intervals)
                    interval.PositionName = _Description;

                LockDataChangeEvent = currentSetting;
                DataChange();
            }
        }

        public int WasClonedFromId { get; set; }

        /// <summary>
        /// Should not be changed by the user
        /// </summary>
        public OperationTime OpTimeAtRemoval
        {
            get { return _OpTimeAtRemoval; }
            set
            {
                _OpTimeAtRemoval = value;
                DataChange();
            }
        }

        public OperationTime RemovedOpTimeAtRemoval
        {
            get { return _RemovedOpTimeAtRemoval; }
            set
            {
                _RemovedOpTimeAtRemoval = value;
                DataChange();
            }
        }

        public int OrderID
        {
            get { return _OrderID; }
            set
            {
                if (value != _OrderID)
                {
                    _OrderID = value;
                    DataChange();
                }
            }
        }

        /// <summary>
        /// Should not be changed by the user
        /// </summary>
        public OperationTime OverallOpTime
        {
            get { return _OverallOpTime; }
            set
            {
                _OverallOpTime = value;
                DataChange();
            }
        }

        public int ParentID
        {
            get { return _ParentID; }
            set
            {
                if (value == _ParentID)
                    return;
                // A saved position cannot become its own parent; such an assignment is ignored
                // without error. Positions with an id of 0 or less are not checked.
                if ((this.Id > 0) && (this.Id == value))
                    return;
                _ParentID = value;
                DataChange();
            }
        }

        public string PartNo
        {
            get { return _PartNo; }
            set
            {
                if ((value ?? "") == (_PartNo ?? ""))
                    return;
                _PartNo = value;
                DataChange();
            }
        }

        public string SerialNo
        {
            get { return _SerialNo; }
            set
            {
                if ((value ?? "") == (_SerialNo ?? ""))
                    return;
                _SerialNo = value;
                DataChange();
            }
        }

        public string SerialNoPrintout
        {
            get { return _SerialNoPrintout; }
            set
            {
                _SerialNoPrintout = value;
                DataChange();
            }
        }

        public string TCDSNo
        {
            get { return _TCDSNo; }
            set
            {
                _TCDSNo = value;
                DataChange();
            }
        }

        public int TCDSRev
        {
            get { return _TCDSRev; }
            set
            {
                _TCDSRev = value;
                DataChange();
            }
        }

        /// <summary>
        /// The Folder... status properties read the current type, so changing it also changes what
        /// they report.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                DataChange();
            }
        }

        /// <summary>
        /// Special folders of type 1 return 5, a value none of the other positions uses here; every
        /// other position returns its own type code.
        /// </summary>
        public int TypeIndexForFormPosition
        {
            get
            {
                if ((SpecialFolderType == 1) && (_Type == (int)AircraftFolder.PositionType.Folder)) return 5;
                return _Type;
            }
        }

        public int YearOfConstruction
        {
            get { return _YearOfConstruction; }
            set
            {
                _YearOfConstruction = value;
                DataChange();
            }
        }

        /// <summary>
        /// Joins each interval's ViewInterval with line breaks and no trailing break; an empty list
        /// gives an empty string. AllRemainingTimes below builds its text the same way.
        /// </summary>
        public string AllIntervals
        {
            get
            {
                var allIntervals = "";

                foreach (var interval in Intervals)
                {
                    if (!string.IsNullOrEmpty(allIntervals))
                        allIntervals += Environment.NewLine;
                    allIntervals += interval.ViewInterval;
                }
                return allIntervals;
            }
        }

        public string AllRemainingTimes
        {
            get
            {
                var allRemainingTimes = string.Empty;
                foreach (var interval in Intervals)
                {
                    if (!string.IsNullOrEmpty(allRemainingTimes))
                        allRemainingTimes += Environment.NewLine;
                    allRemainingTimes += interval.ViewRemainingTime;
                }
                return allRemainingTimes;
            }
        }

        #region TotalOperationTime

        /// <summary>
        /// An empty description gives empty text before anything else, and positions without total
        /// operation time show N/A. Only a positive hour count is formatted; zero or negative hours
        /// give "0".
        /// </summary>
        public string TotalOperationTimeHours
        {
            get
            {
                if (_Description == null || _Description.Length == 0) return string.Empty;
                if (!_HasTotalOperationTime)
                    return NOT_APPLICABLE;
                if (_OverallOpTime == null) return string.Empty;
                if (_OverallOpTime.Hours > 0)
                    return _OverallOpTime.FormattedTime();
                return "0";
            }
        }

        /// <summary>
        /// Same order of checks as for hours; only a positive landing count is printed, anything
        /// else gives "0".
        /// </summary>
        public string TotalOperationTimeLandings
        {
            get
            {
                if (_Description == null || _Description.Length == 0) return string.Empty;
                if (!_HasTotalOperationTime)
                    return NOT_APPLICABLE;
                if (_OverallOpTime == null) return string.Empty;
                if (_OverallOpTime.Landings > 0)
                    return _OverallOpTime.Landings.ToString();
                return "0";
            }
        }

        /// <summary>
        /// Unlike hours and landings, a position without total operation time gives empty text
        /// here, which ViewTotalOperationTime uses to leave out the cycle part.
        /// </summary>
        public string TotalOperationTimeCycle1
        {
            get
            {
                if (_Description == null || _Description.Length == 0) return string.Empty;
                if (!_HasTotalOperationTime)
                    return string.Empty;
                if (_OverallOpTime == null) return string.Empty;
                // Cycle 1 takes precedence: counter 1 is shown only when the cycle value is not
                // positive. With an Aircraft set, the value is followed by the matching unit and
                // name, for example 12 cycles become "12 <unit> (<name>)".
                if (_OverallOpTime.Cycles1 > 0f)
                {
                    if (_Aircraft != null)
                        return $"{_OverallOpTime.Cycles1} {_Aircraft.Cycle1Unit} ({_Aircraft.Cycle1Name})";

                    return _OverallOpTime.Cycles1.ToString();
                }
                else if (_OverallOpTime.Counter1 > 0)
                {
                    if (_Aircraft != null)
                        return $"{_OverallOpTime.Counter1} {_Aircraft.Counter1Unit} ({_Aircraft.Counter1Name})";
                    return _OverallOpTime.Counter1.ToString();
                }

                // With both values at zero the label follows the aircraft's configuration: no
                // names at all gives "0", otherwise cycle 1's unit and name are preferred over
                // counter 1's.
                if (_Aircraft != null)
                {
                    if (string.IsNullOrEmpty(_Aircraft.Cycle1Name) && string.IsNullOrEmpty(_Aircraft.Counter1Name))
                        return "0";
                    if (!string.IsNullOrEmpty(_Aircraft.Cycle1Name))
                        return $"0 {_Aircraft.Cycle1Unit} ({_Aircraft.Cycle1Name})";
                    if (!string.IsNullOrEmpty(_Aircraft.Counter1Name))
                        return $"0 {_Aircraft.Counter1Unit} ({_Aircraft.Counter1Name})";
                }

                return "0";
            }
        }

        /// <summary>
        /// All three parts empty, which happens with an empty description, gives empty text. When
        /// only the cycle part is empty, the last two format arguments are blank; otherwise a line
        /// break and the cycle text fill them. Four format arguments are passed in both cases.
        /// </summary>
        public string ViewTotalOperationTime
        {
            get
            {
                var viewTotalOperationTimeHours = TotalOperationTimeHours;
                var viewTotalOperationTimeLandings = TotalOperationTimeLandings;
                var viewTotalOperationTimeCycle1 = TotalOperationTimeCycle1;
                if (string.IsNullOrEmpty(viewTotalOperationTimeHours) && string.IsNullOrEmpty(viewTotalOperationTimeLandings) &&
                    string.IsNullOrEmpty(viewTotalOperationTimeCycle1))
                    return string.Empty;
                if (string.IsNullOrEmpty(viewTotalOperationTimeCycle1))
                    return string.Format(CultureInfo.InvariantCulture, Resources.TXTTotalOperationTime, viewTotalOperationTimeHours,
                        viewTotalOperationTimeLandings, "", "");

                return string.Format(CultureInfo.InvariantCulture, Resources.TXTTotalOperationTime, viewTotalOperationTimeHours,
                    viewTotalOperationTimeLandings, Environment.NewLine, viewTotalOperationTimeCycle1);
            }
        }

        public bool HasTotalOperationTime
        {
            get { return _HasTotalOperationTime; }
            set
            {
                _HasTotalOperationTime = value;
                DataChange();
            }
        }

        #endregion


        public DateTime InstallationDate
        {
            get { return _InstallationDate; }
            set
            {
                _InstallationDate = value;
                DataChange();
            }
        }

        public bool LoadForComponentTrace { get; set; }

        public OperationTime OperationTimeSinceMO { get { return _OperationTimeSinceMO; } }


        /// <summary>
        /// A demounted position reports no exceeded limits whatever its intervals say; the two
        /// properties below follow the same rule.
        /// </summary>
        public bool AnyWarningLimitExceeded
        {
            get
            {
                if (_IsDemounted) return false;
                foreach (var i in Intervals)
                    if (i.WarningLimitExceeded)
                        return true;
                return false;
            }
        }

        public bool AnyMaturityExceeded
        {
            get
            {
                if (_IsDemounted) return false;
                foreach (var i in Intervals)
                    if (i.MaturityExceeded)
                        return true;
                return false;
            }
        }

        public bool AnyMaturityExceededButInMargin
        {
            get
            {
                if (_IsDemounted) return false;
                foreach (var i in Intervals)
                    if (i.MaturityExceededButInMargin)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// true, if any child has warning limit exceeded, false otherwise
        /// </summary>
        public bool FolderHasAnyWarningLimitExceeded
        {
            // The getter also checks the current type, so a value stored while the position was a
            // folder is hidden once the type changes. These flags are neither computed nor saved
            // in this class.
            get { return Type == (int)AircraftFolder.PositionType.Folder && _FolderHasAnyWarningLimitExceeded; }
            set
            {
                // Non-folders always store false, so a later switch to Folder does not expose a
                // value assigned earlier.
                if (Type == (int)AircraftFolder.PositionType.Folder)
                {
                    _FolderHasAnyWarningLimitExceeded = value;
                }
                else
                {
                    _FolderHasAnyWarningLimitExceeded = false;
                }
            }
        }

        /// <summary>
        /// true, if any child has maturity exceeded, false otherwise
        /// </summary>
        public bool FolderHasAnyMaturityExceeded
        {
            get { return Type == (int)AircraftFolder.PositionType.Folder && _FolderHasAnyMaturityExceeded; }
            set
            {
                if (Type == (int)AircraftFolder.PositionType.Folder)
                {
                    _FolderHasAnyMaturityExceeded = value;
                }
                else
                {
                    _FolderHasAnyMaturityExceeded = false;
                }
            }
        }

        public bool FolderHasAnyMaturityExceededButInMargin
        {
            get { return Type == (int)AircraftFolder.PositionType.Folder && _FolderHasAnyMaturityExceededButInMargin; }
            set
            {
                if (Type == (int)AircraftFolder.PositionType.Folder)
                {
                    _FolderHasAnyMaturityExceededButInMargin = value;
                }
                else
                {
                    _FolderHasAnyMaturityExceededButInMargin = false;
                }
            }
        }

        /// <summary>
        /// true, if at least one interval is disabled
        /// </summary>
        public bool FolderHasAtLeastOneIntervalDisabled
        {
            get { return Type == (int)AircraftFolder.PositionType.Folder && _FolderHasAtLeastOneIntervalDisabled; }
            set
            {
                if (Type == (int)AircraftFolder.PositionType.Folder)
                {
                    _FolderHasAtLeastOneIntervalDisabled = value;
                }
                else
                {
                    _FolderHasAtLeastOneIntervalDisabled = false;
                }
            }
        }

        public bool FolderHasAllIntervalsDisabled
        {
            get { return Type == (int)AircraftFolder.PositionType.Folder && _FolderHasAllIntervalsDisabled; }
            set
            {
                if (Type == (int)AircraftFolder.PositionType.Folder)
                {
                    _FolderHasAllIntervalsDisabled = value;
                }
                else
                {
                    _FolderHasAllIntervalsDisabled = false;
                }
            }
        }

        /// <summary>
        /// False for a position without intervals, so an empty position is never reported as fully
        /// disabled; otherwise every interval must be performed and disabled.
        /// </summary>
        public bool AllIntervalsDisabled
        {
            get
            {
                if (Intervals.Count < 1) return false;
                else
                {
                    foreach (var interval in Intervals)
                        if (!interval.PerformedAndDisabled)
                            return false;

                    return true;
                }
            }
        }

        public bool AtLeastOneIntervalDisabled
        {
            get
            {
                if (Intervals.Count < 1) return false;
                else
                {
                    foreach (var interval in Intervals)
                        if (interval.PerformedAndDisabled)
                            return true;
                }

                return false;
            }
        }

        public bool AnyIntervalChanged
        {
            get
            {
                foreach (var i in Intervals)
                    if (i.DataChanged)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Passes by the _DeviceID. If it is >0, the property is requested.
        /// </summary>
        public string DeviceName
        {
            get
            {
                // A device id of 0 or less means no device and gives empty text; otherwise the
                // device is loaded on first use, replacing a null Device with a fresh instance.
                if (_DeviceID <= 0) return string.Empty;
                if (Device == null)
                {
                    Device = new Device();
                    Device.Load(_DeviceID);
                }
                else if (!Device.IsLoaded())
                    Device.Load(_DeviceID);
                return Device.Name;
            }
        }

        /// <summary>
        /// Passes by the _DeviceID. If it is >0, the property is requested.
        /// </summary>
        public int DeviceType
        {
            get
            {
                // -1 stands for no linked device; the device is loaded on demand as in DeviceName.
                if (_DeviceID <= 0) return -1;
                if (Device == null)
                {
                    Device = new Device();
                    Device.Load(_DeviceID);
                }
                else if (!Device.IsLoaded())
                    Device.Load(_DeviceID);
                return Device.Type.Value;
            }
        }

        /// <summary>
        /// Property returns the remaining time until time limit, cycle or counter maturity exceed limit.
        /// </summary>
        public string Maturity
        {
            get
            {
                // TimeLimitsSelection is static, so one choice applies to every position: 1
                // calendar, 2 hours, 3 landings, 4 cycles. Any other value, or no matching
                // interval, gives empty text.
                switch (TimeLimitsSelection)
                {
                    case 1: //Calendar time
                        var calendarInterval = NextIntervalByDate;
                        if (calendarInterval != null)
                            return calendarInterval.ViewMaturity;
                        break;
                    case 2: //Operation time in hours
                        var hoursInterval = NextIntervalByHours;
                        if (hoursInterval != null)
                            return hoursInterval.ViewMaturity;
                        break;
                    case 3: //Landings
                        var landingsInterval = NextIntervalByLandings;
                        if (landingsInterval != null)
                            return landingsInterval.ViewMaturity;
                        break;
                    case 4: //Cycles
                        var cyclesInterval = NextIntervalByCycles;
                        if (cyclesInterval != null)
                            return cyclesInterval.ViewMaturity;
                        break;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Shared by all instances and read by Maturity to choose which kind of interval to show.
        /// </summary>
        public static int TimeLimitsSelection { get; set; }

        /// <summary>
        /// Property that returns the interval that reaches the next maturity in terms of date.
        /// </summary>
        public MaintenanceInterval NextIntervalByDate
        {
            get
            {
                // Among several intervals with the same date the first one is kept, since only a
                // strictly earlier date replaces the candidate.
                MaintenanceInterval next = null;
                foreach (var i in Intervals)
                    if (i.IsDateRelated)
                    {
                        if (next == null)
                            next = i;
                        else if (next.MaturityWithMargin.Dated > i.MaturityWithMargin.Dated)
                            next = i;
                    }

                return next;
            }
        }

        /// <summary>
        /// Property that returns the interval that reaches the next maturity in terms of hours.
        /// </summary>
        MaintenanceInterval NextIntervalByHours
        {
            get
            {
                MaintenanceInterval next = null;
                // Only hour intervals with a positive maturity hour count are candidates, and the
                // lowest count wins; for example maturities of 0, 250 and 180 hours select the 180
                // one.
                foreach (var i in Intervals)
                    if ((i.Type == (int) MaintenanceInterval.IntervalTypes.HOURS) && (i.MaturityWithMargin.Hours > 0))
                    {
                        if (next == null)
                            next = i;
                        else if (next.MaturityWithMargin.Hours > i.MaturityWithMargin.Hours)
                            next = i;
                    }

                return next;
            }
        }

        /// <summary>
        /// Property that returns the interval that reaches the next maturity in terms of landings.
        /// </summary>
        MaintenanceInterval NextIntervalByLandings
        {
            get
            {
                MaintenanceInterval next = null;
                // Same selection as for hours, over landing intervals with a positive landing
                // maturity.
                foreach (var i in Intervals)
                    if ((i.Type == (int) MaintenanceInterval.IntervalTypes.LANDINGS) && (i.MaturityWithMargin.Landings > 0))
                    {
                        if (next == null)
                            next = i;
                        else if (next.MaturityWithMargin.Landings > i.MaturityWithMargin.Landings)
                            next = i;
                    }

                return next;
            }
        }

        /// <summary>
        /// Property that returns the interval that reaches the next maturity in terms of cycles.
        /// </summary>
        MaintenanceInterval NextIntervalByCycles
        {
            get
            {
                MaintenanceInterval next = null;
                foreach (var i in Intervals)
                    // Types from CYCLES1 on are the cycle and counter intervals.
                    if (i.Type >= (int) MaintenanceInterval.IntervalTypes.CYCLES1)
                    {
                        // Candidates of all cycle and counter kinds are compared by RemainingTime,
                        // not by a maturity value; ties keep the earlier interval.
                        if (next == null)
                            next = i;
                        else if (next.RemainingTime > i.RemainingTime)
                            next = i;
                    }

                return next;
            }
        }

        /// <summary>
        /// When no interval qualifies, these four properties return DateTime.MaxValue or
        /// int.MaxValue, values above any real maturity, instead of null.
        /// </summary>
        public DateTime NextMaturityByDate
        {
            get
            {
                var next = NextIntervalByDate;
                if (next != null)
                    return next.MaturityWithMargin.Dated;
                return DateTime.MaxValue;
            }
        }

        public int NextMaturityByHours
        {
            get
            {
                var next = NextIntervalByHours;
                if (next != null)
                    return next.MaturityWithMargin.Hours;
                return int.MaxValue;
            }
        }

        public int NextMaturityByLandings
        {
            get
            {
                var next = NextIntervalByLandings;
                if (next != null)
                    return next.MaturityWithMargin.Landings;
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Returns the remaining time of the chosen interval rather than a maturity, matching how
        /// NextIntervalByCycles picks it.
        /// </summary>
        public int NextMaturityByCycles
        {
            get
            {
                var next = NextIntervalByCycles;
                if (next != null)
                    return next.RemainingTime;
                return int.MaxValue;
            }
        }
       
        /// <summary>
        /// Is set to true, if a date interval is available
        /// </summary>
        public bool IsTimeInterval
        {
            get
            {
                foreach (var i in Intervals)
                    if (i.IsDateRelated)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Is set to true, if a hour interval is available
        /// </summary>
        bool IsHourInterval
        {
            get
            {
                foreach (var i in Intervals)
                    if (i.Type == (int) MaintenanceInterval.IntervalTypes.HOURS)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Is set to true, if a landings interval is available
        /// </summary>
        public bool IsLandingsInterval
        {
            get
            {
                foreach (var i in Intervals)
                    if (i.Type == (int) MaintenanceInterval.IntervalTypes.LANDINGS)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Is set to true, if a cycles interval is available
        /// </summary>
        public bool IsCyclesInterval
        {
            // Lists all eight cycle and counter types explicitly; any one match is enough.
            get
            {
                foreach (var i in Intervals)
                    if ((i.Type == (int) MaintenanceInterval.IntervalTypes.CYCLES1 ||
                         i.Type == (int) MaintenanceInterval.IntervalTypes.CYCLES2 ||
                         i.Type == (int) MaintenanceInterval.IntervalTypes.CYCLES3 ||
                         i.Type == (int) MaintenanceInterval.IntervalTypes.CYCLES4) ||
                        (i.Type == (int)MaintenanceInterval.IntervalTypes.COUNTER1 ||
                         i.Type == (int)MaintenanceInterval.IntervalTypes.COUNTER2 ||
                         i.Type == (int)MaintenanceInterval.IntervalTypes.COUNTER3 ||
                         i.Type == (int)MaintenanceInterval.IntervalTypes.COUNTER4))
                        return true;
                return false;
            }
        }

        public bool MaintenanceManualShowOnFooter
        {
            get { return _MaintenanceManualShowOnFooter; }
            set
            {
                _MaintenanceManualShowOnFooter = value;
                DataChange();
            }
        }

        /// <summary>
        /// 0 when no interval is critical, including an empty list; 1 when every interval is; 2
        /// when only some are. For example 1 critical out of 3 gives 2, and 3 out of 3 gives 1.
        /// </summary>
        public int CriticalTaskState
        {
            get
            {
                var state = 0;
                var countCriticalTasks = Intervals.Where(x => x.CriticalTask).Count();
                if (countCriticalTasks > 0)
                {
                    state = 2;
                    if (countCriticalTasks == Intervals.Count) state = 1;
                }

                return state;
            }
        }

        public bool HasAnyCriticalTask => CriticalTaskState == 1 || CriticalTaskState == 2;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Creates a new position for the given aircraft with a fresh Guid and an id from
        /// Randomizer.GetRandomPositionId.
        /// </summary>
        public AircraftPosition(int AircraftId, AircraftAcquisitionData AircraftData)
        {
            InitClass();
            this.AircraftId = AircraftId;
            Guid = Guid.NewGuid();
            _AircraftAcquisitionData = AircraftData;
            _Id = Randomizer.GetRandomPositionId();
        }


        /// <summary>
        /// Leaves the id and Guid at their defaults and only stores the acquisition data.
        /// </summary>
        public AircraftPosition(AircraftAcquisitionData AircraftData)
        {
            InitClass();
            _AircraftAcquisitionData = AircraftData;
        }

        public AircraftPosition()
        {
            InitClass();
        }

        /// <summary>
        /// Every constructor runs this so that edits inside the three operation-time objects mark
        /// the position as changed.
        /// </summary>
        void InitClass()
        {
            _OpTimeAtRemoval.DataHasChanged += OpTimeAtRemoval_OperationTimeChanged;
            _OverallOpTime.DataHasChanged += OverallOpTime_OperationTimeChanged;
            _OperationTimeSinceMO.DataHasChanged += OperationTimeSinceMO_OperationTimeChanged;
        }
        #endregion

        #region Cloning
        /// <summary>
        /// Builds a copy with Id -1, no parent (the old parent kept in ParentIdBeforeClone) and
        /// fresh operation-time records. isCopy false clones everything including serial, year and
        /// certificate; isCopy true leaves those empty, keeps the part number only with copyPartNo,
        /// and keeps flags and documents only with copySettings. Any exception inside the try is
        /// logged and the partly filled clone is still returned.
        /// </summary>
        public AircraftPosition Clone(bool isCopy, bool copySettings, bool copyPartNo)
        {
            // Initializer assignments run in order through the setters, so IsDemounted already
            // rewrites the clone's Consider flags and IgnoreMaturityByCustomerWish here. OrderID
            // gets 10000 added, so 7 becomes 10007, and ADSelectionSetting starts as AllActive.
            var clone = new AircraftPosition(-1, _AircraftAcquisitionData)
             {
                Id = -1,
                WasClonedFromId = _Id,
                OverallOpTime = new OperationTime(-1),
                OpTimeAtRemoval = new OperationTime(-1),
                ParentIdBeforeClone = _ParentID,
                Type = Type,
                ParentID = 0,
                DeviceID = DeviceID,
                OrderID = 10000 + OrderID,
                Model = Model,
                Manufacturer = Manufacturer,
                SpecialFolderType = SpecialFolderType,
                Description = Description,
                Comment = Comment,
                TCDSNo = TCDSNo,
                TCDSRev = TCDSRev,
                ADSelectionSetting = (int)ADSelectionSettingNumbers.AllActive,
                ATANo = ATANo,
                DeactivateOverAllOpTimeCalc = DeactivateOverAllOpTimeCalc,
                IsDemounted = IsDemounted,
                InstallationDate = _InstallationDate,
                HasTotalOperationTime = _HasTotalOperationTime,
                MaintenanceManual = _MaintenanceManual,
                MaintenanceManualDate = _MaintenanceManualDate,
                MaintenanceManualWebsite = _MaintenanceManualWebsite
            };

            try
            {
                // The non-short-circuit | on two bools gives the same result as ||: settings are
                // copied for a full clone or when copySettings is set. With isCopy true and
                // copySettings false the flags stay as IsDemounted left them, for example all four
                // Consider flags false for a demounted position.
                if (!isCopy | copySettings)
                {
                    clone.ConsiderInADSBOverview = _ConsiderInADSBOverview;
                    clone.ConsiderInWorkReport = _ConsiderInWorkReport;
                    clone.ConsiderInOperationTimeOverview = _ConsiderInOperationTimeOverview;
                    clone.ConsiderInMMReport = _ConsiderInMMReport;
                    clone.IgnoreMaturityByCustomerWish = _IgnoreMaturityByCustomerWish;
                    clone.ADSelectionSetting = _ADSelectionSetting;

                    // Documents are cloned against the new position and replace anything the clone
                    // already held.
                    clone.ListOfAircraftPositionDocument.Clear();
                    clone.ListOfAircraftPositionDocument.AddRange(
                        ListOfAircraftPositionDocument.Clone(clone));
                }

                // Needs both isCopy and copyPartNo; a full clone gets the part number in the next
                // block instead.
                if (isCopy & copyPartNo)
                    clone.PartNo = PartNo;

                if (!isCopy)
                {
                    clone.YearOfConstruction = _YearOfConstruction;
                    clone.PartNo = PartNo;
                    clone.SerialNo = _SerialNo;
                    clone.SerialNoPrintout = _SerialNoPrintout;
                    clone.CertificateNo = _CertificateNo;
                }

                // Articles are loaded first if the list is still empty; then only articles that
                // are not deactivated are copied, each with AircraftObjectId set to -1.
                if (Session.IsERPLicensed)
                {
                    if (ERP_ListOfArticle_AircraftObject.Count == 0)
                        LoadAssignedArticles(Session.DictOfArticle);
                    foreach (var item in ERP_ListOfArticle_AircraftObject.Clone())
                        if (!item.Article.Deactivated)
                        {
                            item.AircraftObjectId = -1;
                            clone.ERP_ListOfArticle_AircraftObject.Add(item);
                        }
                }

                foreach (var i in Intervals)
                {
                    var intervalClone = i.Clone();
                    // Cloned intervals start enabled even when the original was performed and
                    // disabled.
                    intervalClone.PerformedAndDisabled = false;
                    clone.Intervals.Add(intervalClone);
                }

                if (_DeviceID > 0)
                {
                    if (!Device.IsLoaded())
                        Device.Load(_DeviceID);
                    // Takes the device's TCDS data when the number differs after trimming or the
                    // device has a higher revision. For example position revision 2 and device
                    // revision 3 give the clone revision 3, while position revision 4 against
                    // device revision 3 with the same number keeps 4.
                    if ((!Device.TcdsNo.Trim().Equals(_TCDSNo.Trim())) || (Device.TcdsRev > _TCDSRev))
                    {
                        clone.TCDSNo = Device.TcdsNo.Trim();
                        clone.TCDSRev = Device.TcdsRev;
                    }
                }
            }
            catch (Exception ex)
            {
                AMOLogger.Fatal(GlobalFunctions.GetCompleteExceptionMessage(ex));
            }

            return clone;
        }

        /// <summary>
        /// Linear search; returns the first interval with the given id, or null.
        /// </summary>
        public MaintenanceInterval GetIntervalById(int IntId)
        {
            foreach (var i in Intervals)
                if (IntId == i.Id) return i;
            return null;
        }
        #endregion


        #region Stringtausch

        /// <summary>
        /// Fills an aircraft-type position (type 1) from six fields: model, serial, manufacturer,
        /// year, TCDS number and revision. Unparsable numbers become 0, an array shorter than six
        /// throws, and no DataChange is raised.
        /// </summary>
        public void LoadFromArrayFromAircraft(string[] r)
        {
            _Type = 1;
            _Model = r[0];
            _SerialNo = r[1];
            _Manufacturer = r[2];
            int.TryParse(r[3], out _YearOfConstruction);
            _TCDSNo = r[4];
            int.TryParse(r[5], out _TCDSRev);
        }

        /// <summary>
        /// Does nothing without an ERP license or for a position with an id of 0 or less. Each
        /// loaded article's change event is hooked to DataChange so article edits mark the position
        /// as changed.
        /// </summary>
        public void LoadAssignedArticles(Dictionary<Guid, Article> dictionaryOfArticle)
        {
            if (!Session.IsERPLicensed)
                return;
            if (_Id <= 0) return;
            ERP_ListOfArticle_AircraftObject.DictOfArticles = dictionaryOfArticle;
            ERP_ListOfArticle_AircraftObject.Load(_Id);
            foreach (var item in ERP_ListOfArticle_AircraftObject)
                item.DataHasChanged += DataChange;
        }

        /// <summary>
        /// Checks if TCDS number and TCDS revision of AircraftPosition corresponds to the one of the linked Device and corrects the data if needed.
        /// </summary>
        /// <returns>Return true, if data has been changed</returns>
        public bool CorrectTCDSNo()
        {
            // Unlike Clone, any revision difference counts here, so a position revision 4 against
            // device revision 3 is set back to 3. The setters already raise DataChange; the
            // explicit call repeats it.
            if (_DeviceID > 0)
            {
                if (!Device.IsLoaded())
                    Device.Load(_DeviceID);
                if ((!Device.TcdsNo.Trim().Equals(TCDSNo.Trim())) || (Device.TcdsRev != TCDSRev))
                {
                    TCDSNo = Device.TcdsNo.Trim();
                    TCDSRev = Device.TcdsRev;
                    DataChange();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads all maintenance intervals of this position. 
        /// </summary>
        public void LoadIntervals()
        {
            // Clearing _RemovedIntervals as well discards pending deletions, so reloading abandons
            // interval removals that were not yet saved.
            Intervals.Clear();
            _RemovedIntervals.Clear();
            var emptyInterval = new MaintenanceInterval();
            // Queried by the position id; a null or empty result leaves both lists empty.
            var rows = Session.DatabaseConnector.GetRowsAsStringList(emptyInterval.GetSelectString + " WHERE AircraftPositionId = @AircraftPositionId", new object[] { _Id });
            if (rows == null) return;
            if (rows.Count == 0) return;
            foreach (var row in rows)
            {
                // Each interval receives the acquisition data and the position description before
                // its row is read.
                var interval = new MaintenanceInterval(_AircraftAcquisitionData, _Description);
                interval.LoadFromArray(row);
                interval.DataHasChanged += DataChange;
                Intervals.Add(interval);
            }
        }


        /// <summary>
        /// Removes the given interval from this list of intervals.
        /// </summary>
        public void RemoveInterval(MaintenanceInterval Interval)
        {
            if (Interval == null) return;
            // Only intervals with an id of 0 or more are queued for deletion on save; a new
            // interval with id -1 is simply dropped from the list.
            if (Interval.Id > -1) _RemovedIntervals.Add(Interval);
            Interval.DataHasChanged -= DataChange;
            Intervals.Remove(Interval);
            DataChange();
        }


        /// <summary>
        /// Adds a new interval by creating a new Object, setting the AcquisitionData and adding it to the list of intervals.
        /// </summary>
        public MaintenanceInterval AddNewInterval()
        {
            // The interval has no database row until SaveInternal saves it for a device or measure
            // position.
            var interval = new MaintenanceInterval { AcquisitionData = _AircraftAcquisitionData, PositionName = _Description };
            Intervals.Add(interval);
            interval.DataHasChanged += DataChange;
            DataChange();
            return interval;
        }

        /// <summary>
        /// Each call adds another subscription per interval, on top of any added by LoadIntervals
        /// or AddNewInterval.
        /// </summary>
        public void SetDataChangeHandler()
        {
            foreach (var interval in Intervals)
                interval.DataHasChanged += DataChange;
        }
        #endregion

        #region Operation Time Calculation
        /// <summary>
        /// Adds a difference in operation time to both the overall time and the time since MO.
        /// Nothing happens unless the position keeps total operation time, automatic calculation is
        /// not deactivated, it is mounted and a difference is given.
        /// </summary>
        public void CalculateOperationTimeChanges(OperationTimeInterval differentOperationTimeInterval)
        {
            if (!HasTotalOperationTime)
                return;
            if (DeactivateOverAllOpTimeCalc)
                return;
            if (IsDemounted)
                return;
            if (differentOperationTimeInterval == null)
                return;

            // Hours and minutes are added together through HourMinute, and the object's Hr and Min
            // parts are written back as a pair.
            if (differentOperationTimeInterval.Hours != 0 || differentOperationTimeInterval.Minutes != 0)
            {
                // A negative current value is left untouched, here and for every counter below;
                // only values of 0 or more are updated.
                if (OverallOpTime.Hours >= 0)
                {
                    var hourMinutes = new HourMinute(OverallOpTime.Hours, OverallOpTime.Minutes) + new HourMinute(differentOperationTimeInterval.Hours, differentOperationTimeInterval.Minutes);
                    OverallOpTime.Hours = hourMinutes.Hr;
                    OverallOpTime.Minutes = hourMinutes.Min;
                }

                if (OperationTimeSinceMO.Hours >= 0)
                {
                    var hourMinutes = new HourMinute(OperationTimeSinceMO.Hours, OperationTimeSinceMO.Minutes) + new HourMinute(differentOperationTimeInterval.Hours, differentOperationTimeInterval.Minutes);
                    OperationTimeSinceMO.Hours = hourMinutes.Hr;
                    OperationTimeSinceMO.Minutes = hourMinutes.Min;
                }

            }

            // For example overall landings of 120 with a difference of 3 become 123, a difference
            // of -2 gives 118, and a stored -1 stays -1.
            if (differentOperationTimeInterval.Landings != 0)
            {
                if (OverallOpTime.Landings >= 0)
                    OverallOpTime.Landings = OverallOpTime.Landings + differentOperationTimeInterval.Landings;
                if (OperationTimeSinceMO.Landings >= 0)
                    OperationTimeSinceMO.Landings = OperationTimeSinceMO.Landings + differentOperationTimeInterval.Landings;
            }

            if (differentOperationTimeInterval.Cycle1 != 0)
            {
                if (OverallOpTime.Cycles1 >= 0)
                    OverallOpTime.Cycles1 = OverallOpTime.Cycles1 + differentOperationTimeInterval.Cycle1;
                if (OperationTimeSinceMO.Cycles1 >= 0)
                    OperationTimeSinceMO.Cycles1 = OperationTimeSinceMO.Cycles1 + differentOperationTimeInterval.Cycle1;
            }

            if (differentOperationTimeInterval.Cycle2 != 0)
            {
                if (OverallOpTime.Cycles2 >= 0)
                    OverallOpTime.Cycles2 = OverallOpTime.Cycles2 + differentOperationTimeInterval.Cycle2;
                if (OperationTimeSinceMO.Cycles2 >= 0)
                    OperationTimeSinceMO.Cycles2 = OperationTimeSinceMO.Cycles2 + differentOperationTimeInterval.Cycle2;
            }

            if (differentOperationTimeInterval.Cycle3 != 0)
            {
                if (OverallOpTime.Cycles3 >= 0)
                    OverallOpTime.Cycles3 = OverallOpTime.Cycles3 + differentOperationTimeInterval.Cycle3;
                if (OperationTimeSinceMO.Cycles3 >= 0)
                    OperationTimeSinceMO.Cycles3 = OperationTimeSinceMO.Cycles3 + differentOperationTimeInterval.Cycle3;
            }

            if (differentOperationTimeInterval.Cycle4 != 0)
            {
                if (OverallOpTime.Cycles4 >= 0)
                    OverallOpTime.Cycles4 = OverallOpTime.Cycles4 + differentOperationTimeInterval.Cycle4;
                if (OperationTimeSinceMO.Cycles4 >= 0)
                    OperationTimeSinceMO.Cycles4 = OperationTimeSinceMO.Cycles4 + differentOperationTimeInterval.Cycle4;
            }

            if (differentOperationTimeInterval.Counter1 != 0)
            {
                if (OverallOpTime.Counter1 >= 0)
                    OverallOpTime.Counter1 = OverallOpTime.Counter1 + differentOperationTimeInterval.Counter1;
                if (OperationTimeSinceMO.Counter1 >= 0)
                    OperationTimeSinceMO.Counter1 = OperationTimeSinceMO.Counter1 + differentOperationTimeInterval.Counter1;
            }

            if (differentOperationTimeInterval.Counter2 != 0)
            {
                if (OverallOpTime.Counter2 >= 0)
                    OverallOpTime.Counter2 = OverallOpTime.Counter2 + differentOperationTimeInterval.Counter2;
                if (OperationTimeSinceMO.Counter2 >= 0)
                    OperationTimeSinceMO.Counter2 = OperationTimeSinceMO.Counter2 + differentOperationTimeInterval.Counter2;
            }

            if (differentOperationTimeInterval.Counter3 != 0)
            {
                if (OverallOpTime.Counter3 >= 0)
                    OverallOpTime.Counter3 = OverallOpTime.Counter3 + differentOperationTimeInterval.Counter3;
                if (OperationTimeSinceMO.Counter3 >= 0)
                    OperationTimeSinceMO.Counter3 = OperationTimeSinceMO.Counter3 + differentOperationTimeInterval.Counter3;
            }

            if (differentOperationTimeInterval.Counter4 != 0)
            {
                if (OverallOpTime.Counter4 >= 0)
                    OverallOpTime.Counter4 = OverallOpTime.Counter4 + differentOperationTimeInterval.Counter4;
                if (OperationTimeSinceMO.Counter4 >= 0)
                    OperationTimeSinceMO.Counter4 = OperationTimeSinceMO.Counter4 + differentOperationTimeInterval.Counter4;
            }
        }
        #endregion

        /// <summary>
        /// Checks if there is a form with the type AD-Overview. If so, and the position exists on the form, the entries in the ADSBOverviewPosition table that concern this position will be demounted
        /// </summary>
        public static void DemountMovedPositionInADSBOverview(bool IsDemounted, Aircraft aircraft,
            AircraftPosition position)
        {
            // Returns without writing for a missing position, a negative position or device id, or
            // a missing aircraft; a device id of 0 still passes.
            if (position == null)
                return;
            if (position.Id < 0)
                return;
            if (position.DeviceID < 0)
                return;
            if (aircraft == null)
                return;
            // Positional arguments fill the parameters in order of appearance: the flag as 1 or 0,
            // the DEVICE type, description, device id, position id, aircraft id and the ADSB
            // overview form type. Only rows whose overview belongs to a form header of this
            // aircraft are updated.
            Session.DatabaseConnector.Exec(@"UPDATE ADSBOverviewPosition SET IsDemounted=@IsDemounted 
WHERE ADSBOverviewPosition.Type=@Type AND
	ADSBOverviewPosition.Description = @Description AND
	ADSBOverviewPosition.DeviceId=@DeviceId AND
	ADSBOverviewPosition.OriginalPositionId = @OriginalPositionId AND
	ADSBOverviewPosition.ADSBOverviewId IN (SELECT referencedid FROM FormHeader WHERE FormHeader.AircraftId = @AircraftId AND FormHeader.TypeId=@TypeId)",
                IsDemounted ? 1 : 0, (int)ADSBOverviewPosition.AdsbOverviewPositionTypes.DEVICE, position.Description,
                position.DeviceID, position.Id, aircraft.Id, (int)Form.Types.ADSBOverview);
        }


        public bool ContainsAttachments()
        {
            // True when at least one binary data row of type 0 or 1 refers to this position's id.
            return Session.DatabaseConnector.GetInt("SELECT COUNT(Id) FROM AircraftBinaryData WHERE aircraft_position_id = @aircpId AND type IN (0, 1)", new object[] {_Id}) > 0;
        }

        #region Database

        protected override void LoadInternal(int ID)
        {
            // Replacing LEFT turns the trailing join into FROM AircraftPosition LEFT JOIN,
            // completing the statement; the id is formatted into the WHERE clause. No row leaves
            // the object unchanged.
            var rows = Session.DatabaseConnector.GetRowsAsStringList(
                string.Format(SQL_SELECT_STRING.Replace("LEFT", " FROM AircraftPosition LEFT ") + " WHERE AircraftPosition.id = {0}", ID));
            if (rows == null) return;
            if (rows.Count == 0) return;            
            LoadFromArray(rows[0]);            
        }

        public override void LoadFromArray(string[] r)
        {
            // Columns are read by fixed index in the order of SQL_SELECT_STRING, so a row with
            // fewer than 42 entries throws. Values that do not parse become 0, false or the
            // minimum date, because TryParse always overwrites its output.
            if (r == null) return;
            int.TryParse(r[0], out _OrderID);
            int.TryParse(r[1], out _ParentID);
            int.TryParse(r[2], out _Type);
            _DeviceID = -1;
            int.TryParse(r[3], out _DeviceID);
            _Model = r[4];
            _Description = r[5];
            _SerialNo = r[6];
            _PartNo = r[7];
            _Manufacturer = r[8];
            int.TryParse(r[9], out _YearOfConstruction);
            _TCDSNo = r[10];
            int.TryParse(r[11], out _TCDSRev);
            _ATANo = r[12];
            _Comment = r[13];
            // Columns 14 and 15 are kept in locals and folded into _ADSelectionSetting below.
            bool yearOfConstDeactivated;
            bool.TryParse(r[14], out yearOfConstDeactivated);
            bool serialNoDeactivated;
            bool.TryParse(r[15], out serialNoDeactivated);
            bool.TryParse(r[16], out _DeactivateOverAllOpTimeCalc);
            bool.TryParse(r[17], out _IsDemounted);
            int.TryParse(r[18], out _EditedBy);
            Guid guid;
            Guid.TryParse(r[19], out guid);
            Guid = guid;
            int removalOpTimeId;
            int.TryParse(r[20], out removalOpTimeId);
            int overAllOpTimeId;
            int.TryParse(r[21], out overAllOpTimeId);
            int aircraftId;
            int.TryParse(r[22], out aircraftId);
            AircraftId = aircraftId;
            int specialFolderType;
            int.TryParse(r[23], out specialFolderType);
            SpecialFolderType = specialFolderType;
            _MaintenanceManual = r[24];
            DateTime.TryParse(r[25], out _MaintenanceManualDate);
            _MaintenanceManualWebsite = r[26];
            bool.TryParse(r[27], out _IgnoreMaturityByCustomerWish);

            _CertificateNo = r[28];
            bool.TryParse(r[29], out _HasTotalOperationTime);

            DateTime.TryParse(r[30], out _InstallationDate);
            // The id arrives in column 31, and LoadIntervals below queries by it.
            int.TryParse(r[31], out _Id);
            _SerialNoPrintout = r[32];

            bool isImported;
            bool.TryParse(r[33], out isImported);
            IsImported = isImported;
            int opTimeSinceMoId;
            int.TryParse(r[34], out opTimeSinceMoId);

            bool.TryParse(r[35], out _ConsiderInADSBOverview);
            bool.TryParse(r[36], out _ConsiderInWorkReport);
            bool.TryParse(r[37], out _ConsiderInOperationTimeOverview);
            bool.TryParse(r[38], out _ConsiderInMMReport);
            bool.TryParse(r[39], out _MaintenanceManualShowOnFooter);

            // Columns 40 and 41 come from the joined parent position row.
            ParentFolderName = r[40];
            ParentFolderATANo = r[41];

            // Rebuilds the single AD selection setting from the two stored Deactivate flags, where
            // true means hidden in the overview.
            if (!yearOfConstDeactivated && !serialNoDeactivated)
                _ADSelectionSetting = (int)ADSelectionSettingNumbers.AllActive;
            else if (serialNoDeactivated && !yearOfConstDeactivated)
                _ADSelectionSetting = (int)ADSelectionSettingNumbers.SerialNumberDeactivated;
            else if (!serialNoDeactivated)
                _ADSelectionSetting = (int)ADSelectionSettingNumbers.YearOfConstDeactivated;
            else
                _ADSelectionSetting = (int)ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated;

            // Intervals are loaded even for component tracing; only the operation times, device
            // and documents below are skipped in that mode.
            LoadIntervals();
            if (!LoadForComponentTrace)
            {
                // A row without the joined operation time and device columns (the plain select has
                // 42 columns, the cover sheet's 50) has each part loaded by its own id. The list's
                // 120-column row is sliced instead: r.Skip(42).Take(20) gives columns 42 to 61 for
                // the removal time.
                if (r.Length < 102)
                {
                    // An id of 0 or less means no linked record, and the matching object keeps its
                    // defaults.
                    if (removalOpTimeId > 0)
                        _OpTimeAtRemoval.Load(removalOpTimeId);
                    if (overAllOpTimeId > 0)
                        _OverallOpTime.Load(overAllOpTimeId);
                    if (opTimeSinceMoId > 0)
                        _OperationTimeSinceMO.Load(opTimeSinceMoId);
                    if (_DeviceID > 0)
                        Device.Load(_DeviceID);
                }
                else
                {
                    if (removalOpTimeId > 0)
                        _OpTimeAtRemoval.LoadFromArray(r.Skip(42).Take(20).ToArray());
                    if (overAllOpTimeId > 0)
                        _OverallOpTime.LoadFromArray(r.Skip(62).Take(20).ToArray());
                    if (opTimeSinceMoId > 0)
                        _OperationTimeSinceMO.LoadFromArray(r.Skip(82).Take(20).ToArray());
                    // The device columns start at 42 + 20 + 20 + 20 = 102, which is also the
                    // length threshold above.
                    if (_DeviceID > 0)
                        Device.LoadFromArray(r.Skip(42 + 20 + 20 + 20).ToArray());
                }

                ListOfAircraftPositionDocument.Load(Guid);
            }

            // A folder whose description starts with AVIONI, in any letter case, becomes special
            // folder type 1 regardless of the stored value.
            if (_Type == (int) AircraftFolder.PositionType.Folder && !string.IsNullOrEmpty(_Description) &&
                _Description.StartsWith("AVIONI", StringComparison.InvariantCultureIgnoreCase))
                SpecialFolderType = 1;

            // Cleared last so that any DataChange raised during the loads above does not leave a
            // freshly loaded position marked as changed.
            _DataChanged = false;
        }


        public string ParentFolderATANo { get; set; } = "";

        /// <summary>
        /// An intern method needed for implementing the abstract methods of the abstract parent class of this class.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Removes link rows first, then document links (only when a Guid is set), the
            // intervals, the position row, and finally the three operation-time records the row
            // referred to.
            Session.DatabaseConnector.Exec("DELETE FROM Join_Form_AircraftPosition WHERE AircraftPositionId=@id", _Id);
            Session.DatabaseConnector.Exec(@"DELETE FROM erp.join_article_aircraft_object WHERE aircraft_object_id=@id", _Id);
            if (Guid != Guid.Empty)
                Session.DatabaseConnector.Exec("DELETE FROM Join_AircraftPosition_Document WHERE AircraftPositionGuid = @id", Guid);
            foreach (var i in Intervals)
                i.Delete();
            Session.DatabaseConnector.Exec(@"DELETE FROM AircraftPosition WHERE id = @id", _Id.ToString());
            _OpTimeAtRemoval.Delete();
            _OverallOpTime.Delete();
            _OperationTimeSinceMO.Delete();
        }

        /// <summary>
        /// An intern method needed for implementing the abstract methods of the abstract parent class of this class.
        /// </summary>
        protected override bool SaveInternal()
        {
            // Only the position's own flag is checked here; an unchanged position returns true
            // without touching the database.
            if (!_DataChanged)
                return true;
            // Operation times are saved before the row so that their ids, written into the row
            // below, are already assigned; an id of 0 or less is written as null.
            _OpTimeAtRemoval?.Save();
            _OverallOpTime.Save();
            _OperationTimeSinceMO.Save();

            // Splits the AD setting into the two stored flags: 1 sets only the year flag, 2 only
            // the serial flag, 3 both and 0 neither. LoadFromArray reverses this mapping.
            var yearOfConstDeactivated = false;
            var serialNoDeactivated = false;
            if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.SerialNumberDeactivated)
                serialNoDeactivated = true;
            else if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.YearOfConstDeactivated)
                yearOfConstDeactivated = true;
            else if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated)
            {
                serialNoDeactivated = true;
                yearOfConstDeactivated = true;
            }

            // A positive id means the row exists and is updated; otherwise a new row is inserted
            // and its id taken from the result.
            if (_Id > 0)
            {
                // Records the current user as editor on every update; inserts store the user's
                // name in CreatorName instead.
                _EditedBy = Session.GetCurrentUser().Id;
                // Arguments are positional and follow the order of the @ placeholders in the
                // statement; the final Id fills @id in the WHERE clause.
                Session.DatabaseConnector.Exec(
                    @"UPDATE AircraftPosition SET
TreePosition = @Pos, PositionType = @Typ, DeviceId = @DevId,
Model = @Mod, Description = @Desc, SerialNo = @Ser, PartNo = @Part, Manufacturer = @Manu,
YearOfConstruction = @yoc, TcdsNo = @tcdsn, TcdsRev = @tcdsr, ATANo = @ata, Comment = @comm,
DeactivateYearOfConstructionAtADOverview = @dispyoc,
DeactivateSerialNoAtADOverview = @deacser, DeactivateOverallOpTimeCalculation = @deacov,
IsDemounted = @dem, EditedBy = @edited, guid = @guid,
RemovalOperationTimeID = @removid, OverallOperationTimeID = @ovid, IsSpecialFolder = @SpecF, MaintenanceManual=@maintman,
MaintenanceManualDate=@mdat, MaintenanceManualWebsite=@MaintenanceManualWebsite, IgnoreMaturityByCustomerWish=@IgnoreMaturityByCustomerWish,
CertificateNo=@CertificateNo, HasTotalOperationTime=@HasTotalOperationTime, InstallationDate=@InstallationDate, ParentId=@Pid,
SerialNoPrintout=@SerialNoPrintout, OpTimeSinceMOId = @OpTimeSinceMOId,
ConsiderInADSBOverview=@ConsiderInADSBOverview, ConsiderInWorkReport=@ConsiderInWorkReport, ConsiderInOperationTimeOverview=@ConsiderInOperationTimeOverview, ConsiderInMMReport=@ConsiderInMMReport,
maintenance_manual_show_on_footer=@maintenance_manual_show_on_footer WHERE id = @id",
                    _OrderID, _Type, DeviceID > 0 ? DeviceID : (object) null, _Model, _Description, _SerialNo, _PartNo,
                    _Manufacturer, _YearOfConstruction, _TCDSNo, _TCDSRev, _ATANo, _Comment,
                    yearOfConstDeactivated, serialNoDeactivated, _DeactivateOverAllOpTimeCalc,
                    _IsDemounted, _EditedBy, Guid,
                    _OpTimeAtRemoval.Id > 0 ? _OpTimeAtRemoval.Id : (object) null,
                    _OverallOpTime.Id > 0 ? _OverallOpTime.Id : (object) null,
                    SpecialFolderType, _MaintenanceManual, _MaintenanceManualDate, _MaintenanceManualWebsite,
                    _IgnoreMaturityByCustomerWish, _CertificateNo, HasTotalOperationTime, InstallationDate,
                    _ParentID > 0 ? _ParentID : (object) null, SerialNoPrintout,
                    _OperationTimeSinceMO.Id > 0 ? _OperationTimeSinceMO.Id : (object) null,
                    _ConsiderInADSBOverview, _ConsiderInWorkReport, _ConsiderInOperationTimeOverview,
                    _ConsiderInMMReport,
                    _MaintenanceManualShowOnFooter,
                    Id);
            }
            else
            {
                // _Id takes the integer returned by the insert; the arguments follow the VALUES
                // list in order, starting with AircraftId.
                _Id = Session.DatabaseConnector.GetInt(@"INSERT INTO AircraftPosition (
AircraftId, TreePosition, ParentId, PositionType, DeviceId,
Model, Description, SerialNo, PartNo, Manufacturer,
YearOfConstruction, TcdsNo, TcdsRev, ATANo, Comment,
DeactivateYearOfConstructionAtADOverview,
DeactivateSerialNoAtADOverview, DeactivateOverallOpTimeCalculation,
IsDemounted, guid,
RemovalOperationTimeID,
OverallOperationTimeID, IsSpecialFolder, CreatorName, MaintenanceManual, MaintenanceManualDate, MaintenanceManualWebsite,
IgnoreMaturityByCustomerWish, CertificateNo, HasTotalOperationTime, InstallationDate,
SerialNoPrintout, OpTimeSinceMOId,
ConsiderInADSBOverview, ConsiderInWorkReport, ConsiderInOperationTimeOverview, ConsiderInMMReport, maintenance_manual_show_on_footer
) VALUES (
@AId, @TreePos, @Parentid, @PosType, @DeviceID,
@Model, @Desc, @Serial, @PartNo, @Manufac,
@YearOfCon, @TcdsNo, @TcdsRev, @ATANo, @Comment,
@DeactYOC, @DeactSerial, @DeactOverallOpT,
@IsDemounted, @Guid,
@RemovalOpTimeId, @OverallOpTimeId, @SpeciF, @CreNa, @MaintMan, @MaintDat, @MaintenanceManualWebsite,
@IgnoreMaturityByCustomerWish, @CertificateNo, @HasTotalOperationTime, @InstallationDate,
@SerialNoPrintout, @OpTimeSinceMOId,
@ConsiderInADSBOverview, @ConsiderInWorkReport, @ConsiderInOperationTimeOverview, @ConsiderInMMReport, @maintenance_manual_show_on_footer
)",
                    AircraftId,
                    _OrderID,
                    _ParentID,
                    _Type,
                    DeviceID > 0 ? _DeviceID : (object) null,
                    _Model,
                    _Description,
                    _SerialNo,
                    _PartNo,
                    _Manufacturer,
                    _YearOfConstruction,
                    _TCDSNo,
                    _TCDSRev,
                    _ATANo,
                    _Comment,
                    yearOfConstDeactivated,
                    serialNoDeactivated,
                    _DeactivateOverAllOpTimeCalc,
                    _IsDemounted,
                    Guid,
                    _OpTimeAtRemoval.Id > 0 ? _OpTimeAtRemoval.Id : (object) null,
                    _OverallOpTime.Id > 0 ? _OverallOpTime.Id : (object) null,
                    SpecialFolderType,
                    Session.GetCurrentUser().GetUserNameForDB,
                    _MaintenanceManual,
                    _MaintenanceManualDate,
                    _MaintenanceManualWebsite,
                    _IgnoreMaturityByCustomerWish,
                    _CertificateNo,
                    HasTotalOperationTime,
                    InstallationDate,
                    SerialNoPrintout,
                    _OperationTimeSinceMO.Id > 0 ? _OperationTimeSinceMO.Id : (object) null,

                    _ConsiderInADSBOverview,
                    _ConsiderInWorkReport,
                    _ConsiderInOperationTimeOverview,
                    _ConsiderInMMReport,
                    _MaintenanceManualShowOnFooter
                    );
            }

            // Only device and measure positions keep intervals, documents and articles. For any
            // other type, existing intervals are deleted and the list emptied, so changing a
            // device into a folder discards its intervals on save.
            if (_Type == (int) AircraftFolder.PositionType.Device || _Type == (int) AircraftFolder.PositionType.Measure)
            {
                foreach (var i in _RemovedIntervals)
                    i.Delete();
                foreach (var i in Intervals)
                {
                    // Each interval gets the position id, which for an inserted position exists
                    // only after the insert above.
                    i.PositionId = _Id;
                    i.Save();
                }

                // Documents are saved by Guid, articles by the position id.
                ListOfAircraftPositionDocument.Save(Guid);
                ERP_ListOfArticle_AircraftObject.Save(_Id);
            }
            else
            {
                if (Intervals.Count > 0)
                {
                    foreach (var i in Intervals)
                        i.Delete();
                    Intervals.Clear();
                }
            }

            // A replaced removal time is deleted only after the position row has been written.
            if (_RemovedOpTimeAtRemoval.Id > 0)
                _RemovedOpTimeAtRemoval.Delete();
            _DataChanged = false;

            // A resulting id of 0 or less is reported as failure.
            return _Id > 0;
        }


        /// <summary>
        /// An intern method needed for implementing the abstract methods of the abstract parent class of this class.
        /// </summary>
        public override void InsertInternal()
        {
            // Insert and update both go through SaveInternal, which chooses between them by the
            // id.
            SaveInternal();
        }


        /// <summary>
        /// An intern method needed for implementing the abstract methods of the abstract parent class of this class.
        /// </summary>
        public override void UpdateInternal()
        {
            SaveInternal();
        }

        #endregion

        /// <summary>
        /// Raises DataChange for edits inside the removal operation time; the two handlers below do
        /// the same for the overall time and the time since MO.
        /// </summary>
        private void OpTimeAtRemoval_OperationTimeChanged()
        {
            DataChange();
        }

        private void OverallOpTime_OperationTimeChanged()
        {
            DataChange();
        }

        private void OperationTimeSinceMO_OperationTimeChanged()
        {
            DataChange();
        }

        /// <summary>
        /// Produces lines in dependency order: a header, the device path when the device is fixed,
        /// the three operation times, the position row itself, then each interval and an end
        /// marker.
        /// </summary>
        public override List<string> CreateExportCode(object header = null)
        {
            var exportCode = new List<string>
            {
                "# Starting export sequence of AircraftPosition",
                "# Position name:" + _Description.Replace(Environment.NewLine, " ").Replace("\r", " ").Replace("\n", " "),
                "# Position guid:" + Guid.ToEmptyString()
            };

            if (Device.IsFixed)
            {
                // Two passes over the device path: every device record is exported first, then
                // lines that only set their parent ids, so all devices come before any parent
                // reference between them.
                var devicePossibleParentIdList = Device.GetWholePath;

                foreach (var possibleParentId in devicePossibleParentIdList)
                {
                    BasicObject possibleParentDevice = new Device();
                    possibleParentDevice.Load(possibleParentId);
                    foreach(var line in possibleParentDevice.CreateExportCode())
                        exportCode.Add(line);
                }

                foreach (var possibleParentId in devicePossibleParentIdList)
                {
                    var possibleParentDevice = new Device();
                    possibleParentDevice.Load(possibleParentId);
                    foreach (var line in possibleParentDevice.CreateExportCodeForParentIdOnly())
                        exportCode.Add(line);
                }
            }
    

            foreach (var line in _OpTimeAtRemoval.CreateExportCode())
                exportCode.Add(line);
    
            foreach (var line in _OverallOpTime.CreateExportCode())
                exportCode.Add(line);

            foreach (var line in _OperationTimeSinceMO.CreateExportCode())
                exportCode.Add(line);

            var yearOfConstDeactivated = false;
            var serialNoDeactivated = false;
            if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.SerialNumberDeactivated)
                serialNoDeactivated = true;
            else if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.YearOfConstDeactivated)
                yearOfConstDeactivated = true;
            else if (_ADSelectionSetting == (int) ADSelectionSettingNumbers.YearOfConstAndSerialDeactivated)
            {
                serialNoDeactivated = true;
                yearOfConstDeactivated = true;
            }

            // A device that is not fixed is exported with device id 0.
            var deviceId = 0;
            if (Device.IsFixed)
            {
                deviceId = Device.Id;
            }
    
            // The first argument holds the table name, the ♥-separated column list and the
            // matching @ parameter list, separated by ♠; the 36 values must follow the same order.
            // Foreign keys are written as Guid references via GetGuidByColumnReference, and
            // numbers, flags and dates as ToString text.
            exportCode.Add(ExportBasicObject.FillExportCodeWithValues("AircraftPosition♠Description♥guid♥AircraftId♥" +
                        "TreePosition♥ParentId♥positiontype♥DeviceId♥Model♥RemovalOperationTimeID♥OverallOperationTimeID♥IsSpecialFolder♥MaintenanceManual♥MaintenanceManualDate♥MaintenanceManualWebsite♥" +
                        "SerialNo♥SerialNoPrintout♥PartNo♥Manufacturer♥YearOfConstruction♥TcdsNo♥TcdsRev♥ATANo♥comment♥" +
                        "DeactivateYearOfConstructionAtADOverview♥DeactivateSerialNoAtAdOverview♥DeactivateOverallOpTimeCalculation♥" +
                        "IsDemounted♥IgnoreMaturityByCustomerWish♥CertificateNo♥HasTotalOperationTime♥InstallationDate♥" +
                        "OpTimeSinceMOId♥" +
                        "ConsiderInADSBOverview♥ConsiderInWorkReport♥ConsiderInOperationTimeOverview♥ConsiderInMMReport" +
            "♠@Description♥@guid♥@AircraftId♥" +
                        "@TreePosition♥@ParentId♥@positiontype♥@DeviceId♥@Model♥@RemovalOperationTimeID♥@OverallOperationTimeID♥@IsSpecialFolder♥@MaintenanceManual♥@MaintenanceManualDate♥@MaintenanceManualWebsite♥" +
            "@SerialNo♥@SerialNoPrintout♥@PartNo♥@Manufacturer♥@YearOfConstruction♥@TcdsNo♥@TcdsRev♥@ATANo♥@comment♥" +
            "@DeactivateYearOfConstructionAtADOverview♥@DeactivateSerialNoAtAdOverview♥@DeactivateOverallOpTimeCalculation♥" +
            "@IsDemounted♥@IgnoreMaturityByCustomerWish♥@CertificateNo♥@HasTotalOperationTime♥@InstallationDate♥" +
            "@OpTimeSinceMOId♥" +
            "@ConsiderInADSBOverview♥@ConsiderInWorkReport♥@ConsiderInOperationTimeOverview♥@ConsiderInMMReport",
                       new string[] {
                        _Description,
                        Guid.ToString(),
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "AircraftId", AircraftId, Guid),
                        _OrderID.ToString(),
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "ParentId", _ParentID, Guid),
                        _Type.ToString(),
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "DeviceId", deviceId, Guid),
                        _Model,
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "RemovalOperationTimeId", _OpTimeAtRemoval.Id, Guid),
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "OverallOperationTimeId", _OverallOpTime.Id, Guid),
                        SpecialFolderType.ToString(),
                        _MaintenanceManual,
                        _MaintenanceManualDate.ToString(),
                        _MaintenanceManualWebsite,
                        _SerialNo,
                        _SerialNoPrintout,
                        _PartNo,
                        _Manufacturer,
                        _YearOfConstruction.ToString(),
                        _TCDSNo,
                        _TCDSRev.ToString(),
                        _ATANo,
                        _Comment,
                        yearOfConstDeactivated.ToString(),
                        serialNoDeactivated.ToString(),
                        _DeactivateOverAllOpTimeCalc.ToString(),
                        _IsDemounted.ToString(),
                        _IgnoreMaturityByCustomerWish.ToString(),
                        _CertificateNo,
                        _HasTotalOperationTime.ToString(),
                        _InstallationDate.ToString(),
                       
                        ExportBasicObject.GetGuidByColumnReference("AircraftPosition", "OpTimeSinceMoId", _OperationTimeSinceMO.Id, Guid),
                        _ConsiderInADSBOverview.ToString(),
                        _ConsiderInWorkReport.ToString(),
                        _ConsiderInOperationTimeOverview.ToString(),
                        _ConsiderInMMReport.ToString()
                       }
            ));

            // Intervals are exported after the position row they belong to.
            foreach (var i in Intervals)
              foreach(var line in i.CreateExportCode())
                exportCode.Add(line);

            exportCode.Add("# End of export sequence of AircraftPosition");
            return exportCode;
        }
    }
}

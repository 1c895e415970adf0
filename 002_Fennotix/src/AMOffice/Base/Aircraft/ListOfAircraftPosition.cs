/*
 * Holds the positions of one aircraft's component tree (aircraft nodes, folders, devices and
 * measures linked through ParentID) and loads, queries and saves them. LoadInternal reads every
 * position of _AircraftId in one joined query, sorts them by OrderID and computes folder warning
 * flags. Edits go through AddPosition, RemovePosition and RemoveListOfPositions, which record
 * pending changes in AddedPositions and RemovedPositions. SaveInternal then deletes the removed
 * positions, saves the added ones, rewrites parent links and folder names on every position, and
 * stores maturity and warning counts on the Aircraft row. Change events from positions are
 * forwarded as DataHasChanged, and the list locks itself around most changes to its contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using ERP.Article;
using Fennotix.AMOffice.Base.OpTime;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;
using NLog;


namespace Fennotix.AMOffice.Base.Aircraft
{
    public class ListOfAircraftPosition : BasicListObject<AircraftPosition>
    {
        /// <summary>
        /// -1 means no aircraft is set. LoadInternal loads nothing while the value is zero or
        /// below, and UpdateMaturedPositionsToDB uses it as the row id. It is set by SetAircraftId
        /// and LoadWithSerialNotation.
        /// </summary>
        private int _AircraftId = -1;

        /// <summary>
        /// Positions added since the last load or successful save. SaveInternal saves them and uses
        /// their pre-save ids to relink children, and it clears this list only when every save
        /// succeeded.
        /// </summary>
        public List<AircraftPosition> AddedPositions { get; private set; } = new List<AircraftPosition>();

        /// <summary>
        /// Positions taken out of the list that were not added since the last load. SaveInternal
        /// calls Delete on each one.
        /// </summary>
        public List<AircraftPosition> RemovedPositions { get; private set; } = new List<AircraftPosition>();

        /// <summary>
        /// Raised by the add and remove methods, and whenever a contained position raises its own
        /// DataHasChanged through RaiseDataChange.
        /// </summary>
        public event DataHasChangedEventHandler DataHasChanged;
        public delegate void DataHasChangedEventHandler();

        private Aircraft _Aircraft;
        private AircraftAcquisitionData _AcquisitionData;


        public ListOfAircraftPosition() : base()
        {
            this.InitClass();
        }

        private void InitClass()
        {
            if (this._AcquisitionData != null)
            {
                this._AcquisitionData.DataHasChanged += new BasicObject.DataHasChangedEventHandler(this.AircraftData_DataHasChanged);
            }
        }

        /// <summary>
        /// Write-only. SaveInternal assigns the stored aircraft to every position, and it stamps
        /// added positions with _AircraftId only when this value is non-null.
        /// </summary>
        public Aircraft Aircraft
        {
            set { this._Aircraft = value; }
        }


        /// <summary>
        /// Counts mounted positions with a warning limit exceeded that are not ignored by customer
        /// wish, then subtracts the maturity count. For example, 5 such positions and 2 matured
        /// ones give 3.
        /// </summary>
        private int CountPositionsWithinWarningLimit
        {
            get
            {
                int count = 0;
                foreach (AircraftPosition position in this)
                {
                    if (position.AnyWarningLimitExceeded && !position.IgnoreMaturityByCustomerWish && (position.IsNotDemounted))
                        count += 1;
                }
                return count - this.CountPositionsExceedingMaturity;
            }
        }

        /// <summary>
        /// Uses the same filter as the warning count but tests AnyMaturityExceeded. Demounted
        /// positions and positions with IgnoreMaturityByCustomerWish set are left out.
        /// </summary>
        private int CountPositionsExceedingMaturity
        {
            get
            {
                int count = 0;
                foreach (AircraftPosition position in this)
                {
                    if (position.AnyMaturityExceeded && !position.IgnoreMaturityByCustomerWish && (position.IsNotDemounted))
                        count += 1;
                }
                return count;
            }
        }


        /// <summary>
        /// Finds the first position whose SpecialFolderType is 1 and returns it, followed by all of
        /// its descendants in GetSubPositions order. Returns null, not an empty list, when no such
        /// position exists. Unlike AvionicFolderExits, this does not check the position's Type.
        /// </summary>
        public List<AircraftPosition> GetAvionicFolderWithPositions
        {
            get
            {
                foreach (AircraftPosition position in this)
                {
                    if (position.SpecialFolderType == 1)
                        return this.GetSubPositions(position);
                }
                return null;
            }
        }


        /// <summary>
        /// Returns the same position that GetAvionicFolderWithPositions starts from, or null.
        /// </summary>
        public AircraftPosition GetAvionicFolder
        {
            get
            {
                foreach (AircraftPosition position in this)
                {
                    if (position.SpecialFolderType == 1)
                        return position;
                }
                return null;
            }
        }


        /// <summary>
        /// Returns mounted Device or Measure positions that have at least one cyclic or counter
        /// interval. The break stops at the first matching interval, so each position is added
        /// once.
        /// </summary>
        public List<AircraftPosition> ComponentsAndMeasuresByCylces
        {
            get
            {
                List<AircraftPosition> list = new List<AircraftPosition>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        if (position.Type == (int)AircraftFolder.PositionType.Device || position.Type == (int)AircraftFolder.PositionType.Measure)
                        {
                            if (position.Intervals.Count > 0)
                            {
                                foreach (MaintenanceInterval interval in position.Intervals)
                                {
                                    if (interval.Type == MaintenanceIntervalType.cyclic1 ||
                                        interval.Type == MaintenanceIntervalType.cyclic2 ||
                                        interval.Type == MaintenanceIntervalType.cyclic3 ||
                                        interval.Type == MaintenanceIntervalType.cyclic4 ||
                                        interval.Type == MaintenanceIntervalType.counter1 ||
                                        interval.Type == MaintenanceIntervalType.counter2 ||
                                        interval.Type == MaintenanceIntervalType.counter3 ||
                                        interval.Type == MaintenanceIntervalType.counter4)
                                    {
                                        list.Add(position);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return list;
            }
        }


        /// <summary>
        /// Uses the same selection as ComponentsAndMeasuresByCylces but looks for OpTime intervals.
        /// </summary>
        public List<AircraftPosition> ComponentsAndMeasuresByHours
        {
            get
            {
                List<AircraftPosition> list = new List<AircraftPosition>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        if (position.Type == (int)AircraftFolder.PositionType.Device || position.Type == (int)AircraftFolder.PositionType.Measure)
                        {
                            if (position.Intervals.Count > 0)
                            {
                                foreach (MaintenanceInterval interval in position.Intervals)
                                {
                                    if (interval.Type == MaintenanceIntervalType.OpTime)
                                    {
                                        list.Add(position);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return list;
            }
        }


        /// <summary>
        /// Returns mounted Device or Measure positions with an interval whose MaturityExceeded is
        /// set. There is no break, so a position is added once per such interval: two exceeded
        /// intervals put it in the list twice.
        /// </summary>
        public List<AircraftPosition> GetPositionsExceedingMaturity
        {
            get
            {
                List<AircraftPosition> list = new List<AircraftPosition>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        if (position.Type == (int)AircraftFolder.PositionType.Device || position.Type == (int)AircraftFolder.PositionType.Measure)
                        {
                            if (position.Intervals.Count != 0)
                            {
                                foreach (MaintenanceInterval i in position.Intervals)
                                {
                                    if (i.MaturityExceeded)
                                        list.Add(position);
                                }
                            }
                        }
                    }
                }
                return list;
            }
        }


        public List<AircraftPosition> GetPositionsExceedingWarningLimit
        {
            get
            {
                List<AircraftPosition> list = new List<AircraftPosition>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        if (position.Type == (int)AircraftFolder.PositionType.Device || position.Type == (int)AircraftFolder.PositionType.Measure)
                        {
                            if (position.Intervals.Count != 0)
                            {
                                foreach (MaintenanceInterval i in position.Intervals)
                                {
                                    // An interval counts here only if its warning limit is
                                    // exceeded while its maturity is neither exceeded nor exceeded
                                    // within the margin. Each interval therefore lands in at most
                                    // one of the three Get...Exceeding lists.
                                    if (!i.MaturityExceeded && !i.MaturityExceededButInMargin && i.WarningLimitExceeded)
                                        list.Add(position);
                                }
                            }
                        }
                    }
                }
                return list;
            }
        }


        public List<AircraftPosition> GetPositionsExceedingMaturityButInMargin
        {
            get
            {
                List<AircraftPosition> list = new List<AircraftPosition>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        if (position.Type == (int)AircraftFolder.PositionType.Device || position.Type == (int)AircraftFolder.PositionType.Measure)
                        {
                            if (position.Intervals.Count != 0)
                            {
                                foreach (MaintenanceInterval i in position.Intervals)
                                {
                                    // "In margin" means maturity is not yet exceeded but is within
                                    // the margin. Intervals whose maturity is already exceeded go
                                    // to GetPositionsExceedingMaturity instead.
                                    if (!i.MaturityExceeded && i.MaturityExceededButInMargin)
                                        list.Add(position);
                                }
                            }
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Setting the value pushes the same object to every position currently in the list.
        /// Positions added afterwards are not updated by this setter.
        /// </summary>
        public AircraftAcquisitionData AcquisitionData
        {
            get => this._AcquisitionData;
            set
            {
                this._AcquisitionData = value;
                foreach (AircraftPosition position in this)
                {
                    position.AcquisitionData = value;
                }
            }
        }

        /// <summary>
        /// True when some position has SpecialFolderType 1 and is also of type Folder.
        /// </summary>
        public bool AvionicFolderExits => this.FirstOrDefault(pos => pos.SpecialFolderType == 1 && pos.Type == (int)AircraftFolder.PositionType.Folder) != null;

        public AircraftPosition FirstAircraftPosition
        {
            get
            {
                // Locks the list, as Add, Remove and OrderAndAssignList do, so the scan does not
                // overlap those changes.
                lock (this)
                {
                    return this.FirstOrDefault(pos => pos.Type == (int)AircraftFolder.PositionType.Aircraft);
                }
            }
        }

        /// <summary>
        /// Flattens the intervals of mounted positions of any type, in list order.
        /// </summary>
        public List<MaintenanceInterval> AllIntervals
        {
            get
            {
                List<MaintenanceInterval> list = new List<MaintenanceInterval>();
                foreach (AircraftPosition position in this)
                {
                    if (!position.IsDemounted)
                    {
                        foreach (MaintenanceInterval interval in position.Intervals)
                        {
                            list.Add(interval);
                        }
                    }
                }
                return list;
            }
        }

        public int ArticleCount
        {
            get
            {
                int articleCount = 0;
                foreach (AircraftPosition position in this)
                {
                    // Sums ERP article entries over all positions, demounted ones included. A null
                    // article list adds nothing.
                    if (position.ERP_ListOfArticle_AircraftObject != null && position.ERP_ListOfArticle_AircraftObject.Count > 0)
                    {
                        articleCount += position.ERP_ListOfArticle_AircraftObject.Count;
                    }
                }
                return articleCount;
            }
        }


        /// <summary>
        /// For each Folder in l, recomputes the five folder flags from all of its descendants
        /// (GetSubPositions without the folder itself). The flags are reset first, so a folder
        /// without descendants ends with all of them false. Non-folder entries in l are ignored.
        /// </summary>
        public void SetExceededParentFolders(List<AircraftPosition> l)
        {
            foreach (AircraftPosition position in l)
            {
                if (position.Type == (int)AircraftFolder.PositionType.Folder)
                {
                    List<AircraftPosition> sublist = this.GetSubPositions(position, false);
                    position.FolderHasAnyMaturityExceeded = false;
                    position.FolderHasAnyMaturityExceededButInMargin = false;
                    position.FolderHasAnyWarningLimitExceeded = false;
                    position.FolderHasAtLeastOneIntervalDisabled = false;
                    position.FolderHasAllIntervalsDisabled = false;

                    if (sublist == null || sublist.Count == 0) continue;
                    int anyMaturityExceededCounter = 0, anyMaturityExceededButInMarginCounter = 0, anyWarningLimitExceededCounter = 0;
                    int atLeastOneDisabledCounter = 0, allDisabledCounter = 0;
                    foreach (AircraftPosition subPosition in sublist)
                    {
                        // One matured descendant decides the result for the whole folder, so the
                        // scan stops there.
                        if (subPosition.AnyMaturityExceeded)
                        {
                            anyMaturityExceededCounter += 1;
                            break;
                        }

                        // Each descendant counts only in the first state it matches, in this
                        // order. A descendant that is both in warning and partly disabled
                        // therefore counts as warning.
                        if (subPosition.AnyMaturityExceededButInMargin)
                            anyMaturityExceededButInMarginCounter += 1;
                        else if (subPosition.AnyWarningLimitExceeded)
                            anyWarningLimitExceededCounter += 1;
                        else if (subPosition.AtLeastOneIntervalDisabled)
                            atLeastOneDisabledCounter += 1;
                        else if (subPosition.AllIntervalsDisabled)
                            allDisabledCounter += 1;
                    }

                    // Only one flag is set, by priority. All-disabled requires every descendant to
                    // reach the last branch: with 4 descendants, allDisabledCounter must be 4, and
                    // a single descendant matching no state leaves every flag false.
                    if (anyMaturityExceededCounter > 0)
                    {
                        position.FolderHasAnyMaturityExceeded = true;
                    }
                    else if (anyMaturityExceededButInMarginCounter > 0)
                    {
                        position.FolderHasAnyMaturityExceededButInMargin = true;
                    }
                    else if (anyWarningLimitExceededCounter > 0)
                    {
                        position.FolderHasAnyWarningLimitExceeded = true;
                    }
                    else if (atLeastOneDisabledCounter > 0)
                    {
                        position.FolderHasAtLeastOneIntervalDisabled = true;
                    }
                    else if (allDisabledCounter == sublist.Count)
                    {
                        position.FolderHasAllIntervalsDisabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the id on every position and on AddedPositions, which AddPosition also puts into
        /// the list. It also stores the id for LoadInternal, SaveInternal and
        /// UpdateMaturedPositionsToDB.
        /// </summary>
        public void SetAircraftId(int id)
        {
            foreach (AircraftPosition position in this)
            {
                position.AircraftId = id;
            }
            foreach (AircraftPosition position in this.AddedPositions)
            {
                position.AircraftId = id;
            }
            this._AircraftId = id;
        }


        /// <summary>
        /// Does nothing without the AIRCRAFT_DELETEPOS permission or when the Guid is unknown. An
        /// Aircraft-type position is kept if it is the only one, unless removeAircraft is true;
        /// when there are two aircraft nodes, one of them may go.
        /// </summary>
        public void RemovePosition(Guid PositionGuid, bool removeAircraft)
        {
            if (!Session.GetCurrentUser().HasPermission("AIRCRAFT_DELETEPOS")) return;
            AircraftPosition position = this.GetPositionByGUID(PositionGuid);
            if (position == null) return;
            if (!removeAircraft && position.Type == (int)AircraftFolder.PositionType.Aircraft)
            {
                if (this.GetPositionCountByType((int)AircraftFolder.PositionType.Aircraft) <= 1) return;
            }

            // A position added since the last load is only dropped from AddedPositions, and any
            // other position is queued in RemovedPositions so SaveInternal deletes it. The
            // temporary list lets GetPositionByGUID search AddedPositions.
            ListOfAircraftPosition addedPositionList = new ListOfAircraftPosition();
            addedPositionList.AddRange(AddedPositions);
            if (GetPositionByGUID(PositionGuid, addedPositionList) != null)
            {
                this.AddedPositions.Remove(position);
            }
            else
            {
                this.RemovedPositions.Add(position);
            }
            lock (this)
            {
                this.Remove(position);
            }
            this.DataHasChanged?.Invoke();
        }

        /// <summary>
        /// Bulk form of RemovePosition without its permission and last-aircraft checks. A null list
        /// does nothing, and DataHasChanged fires once at the end, even for an empty list.
        /// </summary>
        public void RemoveListOfPositions(List<AircraftPosition> posList)
        {
            if (posList == null)
                return;
            foreach (AircraftPosition position in posList)
            {
                if (this.AddedPositions.Contains(position))
                {
                    this.AddedPositions.Remove(position);
                }
                else
                {
                    this.RemovedPositions.Add(position);
                }
                lock (this)
                {
                    this.Remove(position);
                }
            }
            this.DataHasChanged?.Invoke();
        }

        /// <summary>
        /// Null is ignored. The position's change handler is set up and its event forwarded before
        /// it joins the list, and it is tracked in AddedPositions so SaveInternal saves it and
        /// RemovePosition can drop it without a delete. Passing throwDataChange false lets callers
        /// add many positions and raise the event once.
        /// </summary>
        public void AddPosition(AircraftPosition Position, bool throwDataChange)
        {
            if (Position == null) return;
            Position.SetDataChangeHandler();
            // The session setting switches off overall operation-time calculation for new
            // positions. When the setting is off, the position keeps its own value.
            if (Session.Settings.AircraftDeactivateOverallOpTimeCalculationByDefault)
                Position.DeactivateOverAllOpTimeCalc = true;
            Position.DataHasChanged += RaiseDataChange;
            lock (this)
            {
                this.Add(Position);
            }
            this.AddedPositions.Add(Position);
            if (throwDataChange)
                DataHasChanged?.Invoke();
        }

        /// <summary>
        /// Replaces the contents with lis sorted by OrderID. OrderBy is stable, so positions with
        /// equal OrderIDs keep their order from lis, which LoadInternal passes in TreePosition
        /// order.
        /// </summary>
        public void OrderAndAssignList(List<AircraftPosition> lis)
        {
            lock (this)
            {
                this.Clear();
                this.AddRange(lis.OrderBy(x => x.OrderID).ToList());
            }

        }

        public AircraftPosition GetPositionById(int Id)
        {
            foreach (AircraftPosition position in this)
            {
                if (position.Id == Id)
                {
                    return position;
                }
            }
            return null;
        }

        /// <summary>
        /// With Id 0 and a non-empty positionName, matching uses Description (null treated as
        /// empty) plus DeviceID; otherwise it uses Id plus DeviceID. The first match in list order
        /// wins, or null is returned.
        /// </summary>
        public AircraftPosition GetPositionByIdAndDeviceId(int Id, int deviceId, string positionName = "")
        {
            if (Id == 0 && !string.IsNullOrEmpty(positionName))
            {
                foreach (AircraftPosition position in this)
                {
                    if ((position.Description ?? "") == positionName && position.DeviceID == deviceId)
                    {
                        return position;
                    }
                }
            }
            else
            {
                foreach (AircraftPosition position in this)
                {
                    if (position.Id == Id && position.DeviceID == deviceId)
                    {
                        return position;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A null or empty serialNo returns null at once, so an empty search never matches a
        /// position that has no serial number.
        /// </summary>
        public AircraftPosition GetPositionByDeviceIdAndSerialNo(int deviceId, string serialNo)
        {
            if (string.IsNullOrEmpty(serialNo))
                return null;
            foreach (AircraftPosition position in this)
            {
                if (position.DeviceID == deviceId)
                {
                    if ((position.SerialNo ?? "") == serialNo)
                    {
                        return position;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// PositionList defaults to this list, and the first position with a matching
        /// WasClonedFromId is returned, or null.
        /// </summary>
        public AircraftPosition GetPositionByClonedFromId(int ClonedFromId, ListOfAircraftPosition PositionList = null)
        {
            PositionList = PositionList ?? this;
            foreach (AircraftPosition position in PositionList)
            {
                if (position.WasClonedFromId == ClonedFromId)
                {
                    return position;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches another list when one is given, which RemovePosition uses to look inside
        /// AddedPositions.
        /// </summary>
        public AircraftPosition GetPositionByGUID(Guid Guid, ListOfAircraftPosition PositionList = null)
        {
            PositionList = PositionList ?? this;
            foreach (AircraftPosition position in PositionList)
            {
                if (position.Guid == Guid)
                {
                    return position;
                }
            }
            return null;
        }

        private int GetPositionCountByType(int type)
        {
            int count = 0;
            foreach (AircraftPosition position in this)
            {
                if (position.Type == type)
                {
                    count += 1;
                }
            }
            return count;
        }

        /// <summary>
        /// Linear search for the position whose Id equals Position.ParentID. Returns null when the
        /// parent is not in this list.
        /// </summary>
        private AircraftPosition GetParent(AircraftPosition Position)
        {
            foreach (AircraftPosition position in this)
            {
                if (position.Id == Position.ParentID)
                {
                    return position;
                }
            }
            return null;
        }


        /// <summary>
        /// Stores the maturity and warning counts, together with the current local time, on the
        /// Aircraft row of _AircraftId. It runs at the end of a successful SaveInternal.
        /// </summary>
        public void UpdateMaturedPositionsToDB()
        {
            // Save counter for aircraft
            Session.DatabaseConnector.Exec("UPDATE Aircraft SET CountMaturedPositions=@mat, CountWarnedPositions=@warn, LastMaturedPosCheck=@LastCheck WHERE id = @id"
                , new object[] { this.CountPositionsExceedingMaturity, this.CountPositionsWithinWarningLimit, DateTime.Now, this._AircraftId });
        }

        /// <summary>
        /// Sets the flag on position and, when it is a Folder, recursively on each direct child
        /// found through ParentID, so a whole folder subtree changes. Children of a non-folder,
        /// such as an Aircraft node, are left alone. The other ChangeAll methods walk the tree the
        /// same way for their own flag.
        /// </summary>
        public void ChangeAllConsiderInADSBOverview(bool c, AircraftPosition position)
        {
            if (position == null) return;
            position.ConsiderInADSBOverview = c;
            if (position.Type == (int)AircraftFolder.PositionType.Folder)
            {
                foreach (AircraftPosition pos in this)
                {
                    if (pos.ParentID == position.Id)
                    {
                        this.ChangeAllConsiderInADSBOverview(c, pos);
                    }
                }
            }
        }

        public void ChangeAllConsiderInMMReport(bool c, AircraftPosition position)
        {
            if (position == null) return;
            position.ConsiderInMMReport = c;
            if (position.Type == (int)AircraftFolder.PositionType.Folder)
            {
                foreach (AircraftPosition pos in this)
                {
                    if (pos.ParentID == position.Id)
                    {
                        this.ChangeAllConsiderInMMReport(c, pos);
                    }
                }
            }
        }

        public void ChangeAllConsiderInOperationTimeOverview(bool c, AircraftPosition position)
        {
            if (position == null) return;
            position.ConsiderInOperationTimeOverview = c;
            if (position.Type == (int)AircraftFolder.PositionType.Folder)
            {
                foreach (AircraftPosition pos in this)
                {
                    if (pos.ParentID == position.Id)
                    {
                        this.ChangeAllConsiderInOperationTimeOverview(c, pos);
                    }
                }
            }
        }

        public void ChangeAllConsiderInWorkReport(bool c, AircraftPosition position)
        {
            if (position == null) return;
            position.ConsiderInWorkReport = c;
            if (position.Type == (int)AircraftFolder.PositionType.Folder)
            {
                foreach (AircraftPosition pos in this)
                {
                    if (pos.ParentID == position.Id)
                    {
                        this.ChangeAllConsiderInWorkReport(c, pos);
                    }
                }
            }
        }

        /// <summary>
        /// Demounting a folder demounts every position below it. This removes them from the
        /// mounted-only lists and counts above.
        /// </summary>
        public void ChangeAllIsDemountedState(bool c, AircraftPosition position)
        {
            if (position == null) return;
            position.IsDemounted = c;
            if (position.Type == (int)AircraftFolder.PositionType.Folder)
            {
                foreach (AircraftPosition pos in this)
                {
                    if (pos.ParentID == position.Id)
                    {
                        this.ChangeAllIsDemountedState(c, pos);
                    }
                }
            }
        }

        /// <summary>
        /// The aircraft id and acquisition data are set before Load(-1) because LoadInternal
        /// filters by _AircraftId and gives each loaded position _AcquisitionData. A null aircraft
        /// leaves the previous id in place. Afterwards, only the first position's device has its
        /// serial notations loaded.
        /// </summary>
        public void LoadWithSerialNotation(Aircraft Aircraft, AircraftAcquisitionData AircraftData)
        {
            this._Aircraft = Aircraft;
            if (this._Aircraft != null)
            {
                this._AircraftId = Aircraft.Id;
            }
            this._AcquisitionData = AircraftData;
            this.Load(-1);
            if (this.Count > 0 && this[0].Device != null)
            {
                this[0].Device.ListOfSerialNotations.Load(this[0].Device.Id);
            }
        }

        /// <summary>
        /// Builds a new list in tree order: the children of ParentID 0 by ascending OrderID, with
        /// each Aircraft or Folder followed at once by its own subtree. The entries are the same
        /// objects as in this list.
        /// </summary>
        public ListOfAircraftPosition GetOrderedListOfPositions()
        {
            ListOfAircraftPosition list = new ListOfAircraftPosition();
            AddMember2List(0, list);
            return list;
        }

        /// <summary>
        /// Returns every non-Measure position with all eleven Set... flags cleared. Because the
        /// returned list holds the same objects, the flags are also cleared on this list's
        /// positions.
        /// </summary>
        public ListOfAircraftPosition GetAircraftComponents()
        {
            ListOfAircraftPosition list = new ListOfAircraftPosition();
            foreach (AircraftPosition pos in this)
            {
                if (pos.Type != (int)AircraftFolder.PositionType.Measure)
                {
                    pos.SetIndependentTime = false;
                    pos.SetOperationTime = false;
                    pos.SetLandings = false;
                    pos.SetCycle1 = false;
                    pos.SetCycle2 = false;
                    pos.SetCycle3 = false;
                    pos.SetCycle4 = false;
                    pos.SetCounter1 = false;
                    pos.SetCounter2 = false;
                    pos.SetCounter3 = false;
                    pos.SetCounter4 = false;
                    list.Add(pos);
                }
            }
            return list;
        }

        /// <summary>
        /// Folders are always kept. Other positions need at least one interval, and not all of
        /// their intervals may be disabled.
        /// </summary>
        public List<AircraftPosition> FilterDisabledPositions()
        {
            return this.Where(x => x.Type == (int)AircraftFolder.PositionType.Folder || (x.IntervalCount > 0 && !x.AllIntervalsDisabled)).ToList();
        }

        /// <summary>
        /// Gets a list of new positions in comparison to another list of positions
        /// </summary>
        /// <param name="compareList"></param>
        /// <returns></returns>
        public ListOfAircraftPosition GetListOfNewPositions(ListOfAircraftPosition compareList)
        {
            // A null compareList returns null. Otherwise the result holds the positions whose Guid
            // compareList does not contain, checked with ContainsKey, in this list's order.
            ListOfAircraftPosition newList = new ListOfAircraftPosition();
            if (compareList == null) { return null; }
            foreach (AircraftPosition aircraftPosition in this)
            {
                if (!compareList.ContainsKey(aircraftPosition.Guid))
                {
                    newList.Add(aircraftPosition);
                }
            }
            return newList;
        }

        //Returns a string of the qualified path of a position, e.g.: aircraft name/structural components/flap/flap shaft
        public string GetFullQualifiedPositionPath(AircraftPosition position)
        {
            // Walks up at most 10 parent levels, putting each parent's Description and " / " in
            // front of the path. If GetItem finds no parent, parentPos stays the same, so the loop
            // ends only when the counter reaches 10. A position whose parent has ParentID 0
            // finishes after one step.
            if (position == null)
                return string.Empty;
            int posCounter = 0;
            int parentPos = position.ParentID;
            string posPath = position.Description;

            while (parentPos > 0 && posCounter < 10)
            {
                AircraftPosition parent = null;

                if (this.GetItem(parentPos) != null)
                {
                    parent = this.GetItem(parentPos);
                }

                if (parent != null)
                {
                    parentPos = parent.ParentID;
                    posPath = parent.Description + " / " + posPath;
                }
                posCounter++;
            }

            return posPath;
        }


        /// <summary>
        /// Recursive worker for GetOrderedListOfPositions. The children of parentId are grouped by
        /// OrderID in a SortedDictionary, so groups come out in ascending OrderID and positions
        /// sharing an OrderID keep their list order. For example, children with OrderIDs 2, 1, 2
        /// come out as the 1 and then both 2s. After each group is appended, its Aircraft and
        /// Folder members are expanded depth-first.
        /// </summary>
        private void AddMember2List(int parentId, ListOfAircraftPosition listOfPosition)
        {
            if (parentId < 0) return;
            SortedDictionary<float, List<AircraftPosition>> positionsByOrder = new SortedDictionary<float, List<AircraftPosition>>();
            foreach (AircraftPosition pos in this)
            {
                if (pos.ParentID == parentId)
                {
                    List<AircraftPosition> group;
                    if (positionsByOrder.TryGetValue(pos.OrderID, out group))
                    {
                        group.Add(pos);
                    }
                    else
                    {
                        List<AircraftPosition> newGroup = new List<AircraftPosition> { pos };
                        positionsByOrder.Add(pos.OrderID, newGroup);
                    }
                }
            }
            foreach (float orderId in positionsByOrder.Keys)
            {
                int orderKey = (int)orderId;
                List<AircraftPosition> group = positionsByOrder[orderKey];
                if (group != null)
                {
                    listOfPosition.AddRange(group);
                    foreach (AircraftPosition pos in group)
                    {
                        if (pos.Type == (int)AircraftFolder.PositionType.Aircraft || pos.Type == (int)AircraftFolder.PositionType.Folder)
                        {
                            AddMember2List(pos.Id, listOfPosition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects ParentPosition (unless IncludeParent is false) and all of its descendants,
        /// depth-first in list order. A child that has children is expanded through the recursive
        /// call, which adds the child itself first because IncludeParent defaults to true.
        /// </summary>
        private List<AircraftPosition> GetSubPositions(AircraftPosition ParentPosition, bool IncludeParent = true)
        {
            List<AircraftPosition> PositionList = new List<AircraftPosition>();
            if (IncludeParent)
                PositionList.Add(ParentPosition);
            foreach (AircraftPosition position in GetPositionsWithParentId(ParentPosition.Id))
            {
                // A position whose ParentID equals its own Id is listed as its own child, and
                // recursing into it would never end. Its ParentId is therefore cleared in the
                // database and it is skipped here, whether or not the update succeeds. Its
                // in-memory ParentID stays unchanged.
                if (position.ParentID == position.Id)
                {
                    try
                    {
                        Session.DatabaseConnector.Exec("UPDATE AircraftPosition SET ParentId = NULL Where id = " + position.Id);
                        // continue with next position
                        continue;
                    }
                    catch (Exception x)
                    {
                        // A failed database update is logged with the time, and the loop moves on
                        // to the next child.
                        AMOfficeShared.Logging.AMOLogger.Error(DateTime.Now.ToLongTimeString() + "  System\tError while fixing position! " + Environment.NewLine + x);
                        continue;
                    }
                }
                if (PositionHasChildren(position))
                {
                    PositionList.AddRange(GetSubPositions(position));
                }
                else
                {
                    PositionList.Add(position);
                }
            }
            return PositionList;
        }
        private void RaiseDataChange()
        {
            this.DataHasChanged?.Invoke();
        }

        /// <summary>
        /// Returns true as soon as any position names this one as its parent.
        /// </summary>
        private bool PositionHasChildren(AircraftPosition Position)
        {
            foreach (AircraftPosition position in this)
            {
                if (position.ParentID == Position.Id)
                {
                    return true;
                }
            }
            return false;
        }

        private List<AircraftPosition> GetPositionsWithParentId(int ParentId)
        {
            List<AircraftPosition> PosList = new List<AircraftPosition>();
            foreach (AircraftPosition position in this)
            {
                if (position.ParentID == ParentId)
                {
                    PosList.Add(position);
                }
            }
            return PosList;
        }


        /// <summary>
        /// Reassigns the stored acquisition data to every position when that data reports a change.
        /// InitClass subscribes this handler.
        /// </summary>
        private void AircraftData_DataHasChanged()
        {
            foreach (AircraftPosition position in this)
            {
                position.AcquisitionData = this._AcquisitionData;
            }
        }

        /// <summary>
        /// The pending add and remove lists are cleared first, so a reload drops unsaved changes
        /// from tracking. Without an aircraft id, the list contents are left as they are.
        /// </summary>
        protected override void LoadInternal(object identifier = null)
        {
            AddedPositions.Clear();
            RemovedPositions.Clear();
            if (this._AircraftId <= 0)
                return;

            // One SELECT reads the position columns, the parent's description and ATA number,
            // three joined OperationTime rows (removal, overall and since MO) and the Device row.
            // String replacement turns each template into a column fragment: the leading SELECT is
            // dropped, the FROM becomes a separating comma (for Device it is removed), and
            // OperationTime becomes the join alias. Each row reaches LoadFromArray as a string
            // array, so the column order here has to match what it reads.
            string sql = @"SELECT AircraftPosition.TreePosition, AircraftPosition.ParentId, AircraftPosition.PositionType, AircraftPosition.DeviceId,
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
parentPosition.description as parentFolder, parentPosition.atano as parentATANo " + "LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid".Replace("LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid", " , ") + @"SELECT OperationTime.guid, OperationTime.dated, OperationTime.hour, OperationTime.minute, OperationTime.landings,
OperationTime.cycle1, OperationTime.cycle2, OperationTime.cycle3, OperationTime.cycle4,
OperationTime.counter1, OperationTime.counter2, OperationTime.counter3, OperationTime.counter4,
OperationTime.CreatedBy, OperationTime.EditedBy, OperationTime.WasAnnualInspection, OperationTime.LastEditDate, OperationTime.CreationDate, OperationTime.id, OperationTime.CreatorName
FROM OperationTime".Replace("SELECT ", "").Replace("FROM OperationTime", ",").Replace("OperationTime", "OperationTimeRemove") + @"SELECT OperationTime.guid, OperationTime.dated, OperationTime.hour, OperationTime.minute, OperationTime.landings,
OperationTime.cycle1, OperationTime.cycle2, OperationTime.cycle3, OperationTime.cycle4,
OperationTime.counter1, OperationTime.counter2, OperationTime.counter3, OperationTime.counter4,
OperationTime.CreatedBy, OperationTime.EditedBy, OperationTime.WasAnnualInspection, OperationTime.LastEditDate, OperationTime.CreationDate, OperationTime.id, OperationTime.CreatorName
FROM OperationTime".Replace("SELECT ", "").Replace("FROM OperationTime", ",").Replace("OperationTime", "OperationTimeAll").Replace("FROM OperationTime", ",") + @"SELECT OperationTime.guid, OperationTime.dated, OperationTime.hour, OperationTime.minute, OperationTime.landings,
OperationTime.cycle1, OperationTime.cycle2, OperationTime.cycle3, OperationTime.cycle4,
OperationTime.counter1, OperationTime.counter2, OperationTime.counter3, OperationTime.counter4,
OperationTime.CreatedBy, OperationTime.EditedBy, OperationTime.WasAnnualInspection, OperationTime.LastEditDate, OperationTime.CreationDate, OperationTime.id, OperationTime.CreatorName
FROM OperationTime".Replace("SELECT ", "").Replace("FROM OperationTime", ",").Replace("OperationTime", "OperationTimeSinceMO") + @"SELECT Device.id, Device.guid, Device.type, Device.name, Device.parent_id, Device.ata_no, Device.is_fixed,
            Device.tcds_number, Device.tcds_revision, Device.tcds_date, Device.tcds_old, Device.MaintenanceManual,
            Device.CreationDate, Device.LastEditDate, Device.MaintenanceManualDate, Device.MaintenanceManualWebsite, Device.ImportantMessageDE, Device.ImportantMessageEN
            FROM Device".Replace("SELECT ", "").Replace("FROM Device", "") + @"FROM AircraftPosition LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid LEFT JOIN OperationTime OperationTimeRemove ON OperationTimeRemove.id = AircraftPosition.RemovalOperationTimeID LEFT JOIN OperationTime OperationTimeAll ON OperationTimeAll.id = AircraftPosition.OverallOperationTimeID LEFT JOIN OperationTime OperationTimeSinceMO ON OperationTimeSinceMO.id = AircraftPosition.OpTimeSinceMOId LEFT JOIN Device ON Device.id = AircraftPosition.DeviceId WHERE AircraftPosition.AircraftId = @AircraftId ORDER BY TreePosition";
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(sql,
                _AircraftId);
            // A null result returns without touching the list. An empty result yields an empty
            // list through OrderAndAssignList.
            if (rows == null)
                return;
            List<AircraftPosition> Positions = new List<AircraftPosition>();
            foreach (string[] row in rows)
            {
                // Each position gets the list's acquisition data and forwards its change event to
                // this list.
                AircraftPosition pos = new AircraftPosition(this._AcquisitionData);
                pos.LoadFromArray(row);
                pos.DataHasChanged += RaiseDataChange;
                Positions.Add(pos);
            }
            OrderAndAssignList(Positions);
            // Runs after the list is assigned because GetSubPositions searches this list for the
            // descendants of each folder.
            this.SetExceededParentFolders(this.ToList());
        }

        protected override void SaveInternal(object identifier = null)
        {
            // Removed positions are deleted before anything is saved.
            lock (this.RemovedPositions)
            {
                foreach (AircraftPosition removedPosition in this.RemovedPositions)
                {
                    removedPosition.Delete();
                }
            }

            // Maps each added position's pre-save Id to its Guid, keeping the first entry for
            // duplicate ids. Children created under a new parent still carry that pre-save id as
            // ParentID, and the map lets the loop below find the saved parent by Guid.
            Dictionary<int, Guid> newPositionGuids = new Dictionary<int, Guid>();
            lock (this.AddedPositions)
            {
                foreach (AircraftPosition pos in AddedPositions)
                {
                    if (!newPositionGuids.ContainsKey(pos.Id))
                    {
                        newPositionGuids.Add(pos.Id, pos.Guid);
                    }
                }
            }

            lock (this.AddedPositions)
            {
                foreach (AircraftPosition pos in this.AddedPositions)
                {
                    // Added positions receive _AircraftId only when an Aircraft object was set
                    // through the setter or LoadWithSerialNotation.
                    if (this._Aircraft != null)
                    {
                        pos.AircraftId = this._AircraftId;
                    }
                    pos.Save();
                }
            }

            Exception failed = null;
            lock (this)
            {
                foreach (AircraftPosition position in this)
                {
                    try
                    {
                        // A negative ParentID is resolved through newPositionGuids to the saved
                        // parent's Id. If the id is not in the map, or no position carries the
                        // mapped Guid, ParentID is left unchanged.
                        if (position.ParentID < 0)
                        {
                            Guid parentGuid;
                            newPositionGuids.TryGetValue(position.ParentID, out parentGuid);
                            AircraftPosition savedParent = this.GetPositionByGUID(parentGuid);
                            if (savedParent != null)
                            {
                                position.ParentID = savedParent.Id;
                            }
                        }

                        // The stored parent folder name and ATA number are refreshed only when the
                        // name differs, with null counting as empty.
                        if (position.ParentID > 0)
                        {
                            AircraftPosition parent = this.GetParent(position);
                            if (parent != null)
                            {
                                if ((position.ParentFolderName ?? "") != (parent.Description ?? ""))
                                {
                                    position.ParentFolderName = parent.Description;
                                    position.ParentFolderATANo = parent.ATANo;
                                }
                            }
                        }
                        position.Aircraft = this._Aircraft;
                        position.Save();
                    }
                    catch (Exception x)
                    {
                        // Only the first exception is kept. Later failures are not reported, and
                        // the loop goes on saving the remaining positions.
                        failed ??= x;
                    }
                }
            }
            // A position that failed to save is reported after the others were saved, and the
            // tracking lists are kept for the next save.
            if (failed != null)
                ExceptionDispatchInfo.Throw(failed);

            // The counters are written only after every position has saved.
            this.UpdateMaturedPositionsToDB();
            this.AddedPositions.Clear();
            this.RemovedPositions.Clear();
        }


        /// <summary>
        /// Deletes every position currently in the list. The tracking lists are not touched.
        /// </summary>
        protected override void DeleteInternal(object identifier)
        {
            foreach (AircraftPosition position in this)
            {
                position.Delete();
            }
        }

        /// <summary>
        /// Detaches this list from the change events of its current positions, which AddPosition
        /// and LoadInternal subscribed. Positions removed earlier keep their subscription.
        /// </summary>
        public void RemoveHandlers()
        {
            foreach (AircraftPosition position in this)
            {
                position.DataHasChanged -= RaiseDataChange;
            }
        }
    }
}

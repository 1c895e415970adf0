/*
 * Holds a list of Aircraft objects built from database rows and keeps a parallel set of their
 * registrations so that lookup by registration is fast. Each loader runs a different SELECT,
 * clears both the list and the set, turns each row into an Aircraft, and drops rows that the
 * session or user filters exclude. Every aircraft should enter through this class's Add, because
 * ContainsRegistration and GetAircraft read the registration set rather than the list. The
 * remaining members work on the loaded list: counting selected items, building a quoted
 * registration string, merging form type ids, and checking for attachments or appointments.
 */
using System.Collections.Generic;
using System.Linq;
using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Aircraft
{
    public class ListOfAircraft : BasicListObject<Aircraft>
    {
        /// <summary>
        /// Filled only by this class's Add and emptied by each loader next to Clear(), so it
        /// matches the list's registrations as long as items are not added or removed another way.
        /// </summary>
        private readonly HashSet<string> _Registrations = new HashSet<string>();

        public bool ShowAllAircraft { get; set; }

        /// <summary>
        /// Scans the whole list on each read, so the value is always current but costs one pass per
        /// call.
        /// </summary>
        public int SelectedCount
        {
            get
            {
                int count = 0;
                foreach (Aircraft airc in this)
                {
                    if (airc.IsSelected)
                    {
                        count += 1;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Wraps each registration in single quotes and joins them with ", ", so registrations A1
        /// and B2 give 'A1', 'B2'. An empty list gives an empty string.
        /// </summary>
        public string CommaSeparatedQuotedRegistrationList
        {
            get
            {
                string result = "";
                foreach (Aircraft airc in this)
                {
                    if (result.Length > 0)
                    {
                        result += ", ";
                    }

                    result = result + "'" + airc.Registration + "'";
                }
                return result;
            }
        }

        public bool ContainsRegistration(string registration)
        {
            return _Registrations.Contains(registration);
        }
        /// <summary>
        /// The set check returns null quickly for unknown registrations; only a known registration
        /// leads to the linear search for the matching object.
        /// </summary>
        public Aircraft? GetAircraft(string registration)
        {
            if (!ContainsRegistration(registration))
            {
                return null;
            }

            return this.FirstOrDefault(airc => airc.Registration == registration);
        }

        /// <summary>
        /// Clears both collections first, so a failed or empty query leaves an empty list instead
        /// of the previous contents.
        /// </summary>
        protected override void LoadInternal(object? Unused = null)
        {
            Clear();
            _Registrations.Clear();

            var customerFields = "Customer.firstname, Customer.lastname, Customer.customer_no, " +
                "Customer.street, customer.postalcode, customer.city, customer.country";
            var dataList = Session.DatabaseConnector.GetRowsAsStringList("SELECT Aircraft.id, Aircraft.Registration, Aircraft.Comment, " +
                "Aircraft.IsInCAMO, Aircraft.LastEditDate, " +
                "Aircraft.MaintenanceProgDate, Aircraft.MaintenanceProgIssue, Aircraft.MaintenanceProgram, " +
                "Aircraft.IsImported, Aircraft.IsOriginal, Aircraft.IsLimitedEdition, Aircraft.IsDeactivated, " +
                "Aircraft.ConstructionTypeId, Aircraft.guid, Aircraft.OnlineAircraftRegistration, " +
                "Aircraft.is_visible_for_all_users, " +
                "AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer, " +
                "AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev, " +
                "OperationTime.dated, OperationTime.hour, OperationTime.minute, OperationTime.landings, " +
                "OperationTime.cycle1, OperationTime.cycle2, OperationTime.cycle3, OperationTime.cycle4, " +
                "OperationTime.counter1, OperationTime.counter2, OperationTime.counter3, OperationTime.counter4, " +
                $"{customerFields} " +
                "FROM Aircraft " +
                "LEFT OUTER JOIN Customer ON Aircraft.CustomerId = Customer.id " +
                "LEFT OUTER JOIN OperationTime ON Aircraft.OpTimeId = OperationTime.id " +
                $"LEFT OUTER JOIN AircraftPosition ON Aircraft.id = AircraftPosition.AircraftId AND AircraftPosition.positiontype = 1");

            // The user is read before the empty-result checks, so it is fetched even when no rows
            // come back.
            var loggedOnUser = Session.GetCurrentUser();
            if (dataList == null) return;
            if (dataList.Count == 0) return;
            foreach (string[] item in dataList)
            {
                var aircraft = new Aircraft();

                aircraft.LoadFromListArray(item);

                // In a limited edition session, aircraft not flagged as limited edition are
                // skipped before any visibility check.
                if (Session.IsLimitedAircraftEdition &&
                    !aircraft.IsLimitedEdition) continue;

                // An aircraft is kept if any one of three conditions holds: ShowAllAircraft is
                // set, the current user has permission for its id, or it is marked visible to all
                // users.
                if (ShowAllAircraft || loggedOnUser.HasPermission4Aircraft(aircraft.Id) || aircraft.IsVisible4AllUsers)
                {
                    Add(aircraft);
                }
            }
        }
        /// <summary>
        /// Loads a reduced column set with no per-user permission filter, leaves out deactivated
        /// aircraft, and then loads each aircraft's three operation time records one by one.
        /// </summary>
        public void LoadForLogbook()
        {
            Clear();
            _Registrations.Clear();
            var dataList = Session.DatabaseConnector.GetRowsAsStringList("SELECT Aircraft.id, Aircraft.Registration, Aircraft.IsDeactivated, Aircraft.IsLimitedEdition, Aircraft.is_visible_for_all_users," +
                "AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer," +
                "AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev," +
                "Aircraft.OnlineAircraftId, Aircraft.OpTimeId, Aircraft.OpTimeSinceAiId, Aircraft.OpTimeAtAiId " +
                "FROM Aircraft " +
                "LEFT JOIN AircraftPosition on AircraftPosition.AircraftId = Aircraft.Id AND AircraftPosition.positiontype = 1");
            if (dataList == null || dataList.Count == 0) return;
            foreach (string[] item in dataList)
            {
                var aircraft = new Aircraft();
                aircraft.LoadFromListArrayRedux(item);

                if (Session.IsLimitedAircraftEdition &&
                    !aircraft.IsLimitedEdition) continue;
                if (aircraft.IsDeactivated) continue;

                // Indexes 11 to 14 must follow the SELECT column order: OnlineAircraftId,
                // OpTimeId, OpTimeSinceAiId, OpTimeAtAiId. A value that does not parse becomes 0.
                int.TryParse(item[11], out var onlineId);
                aircraft.OnlineAircraftId = onlineId;
                int.TryParse(item[12], out var id);
                aircraft.OperationTime.SetId(id);
                int.TryParse(item[13], out id);
                aircraft.OperationTimeSinceAI.SetId(id);
                int.TryParse(item[14], out id);
                aircraft.OperationTimeAtAI.SetId(id);

                // An id of 0, from a missing or unparsable column, skips the load, so that
                // operation time keeps its default state.
                if (aircraft.OperationTime.Id > 0)
                {
                    aircraft.OperationTime.Load(aircraft.OperationTime.Id);
                }
                if (aircraft.OperationTimeSinceAI.Id > 0)
                {
                    aircraft.OperationTimeSinceAI.Load(aircraft.OperationTimeSinceAI.Id);
                }

                if (aircraft.OperationTimeAtAI.Id > 0)
                {
                    aircraft.OperationTimeAtAI.Load(aircraft.OperationTimeAtAI.Id);
                }

                Add(aircraft);
            }
        }
        /// <summary>
        /// Returns a new list that holds the same Aircraft instances, minus every one whose
        /// registration equals myRegistration. A null registration gives an empty list, not a copy.
        /// </summary>
        public ListOfAircraft LoadWithoutMe(string myRegistration)
        {
            var aircraftOthers = new ListOfAircraft();

            if (myRegistration == null) return aircraftOthers;
            foreach (Aircraft aircraft in this)
            {
                if (aircraft.Registration == myRegistration) continue;
                aircraftOthers.Add(aircraft);
            }
            return aircraftOthers;
        }
        public void LoadByCustomer(int customerId)
        {
            Clear();
            _Registrations.Clear();
            // A non-positive id leaves the list empty without querying the database.
            if (customerId <= 0) return;
            var dataList = Session.DatabaseConnector.GetRowsAsStringList("SELECT Aircraft.id, Aircraft.Registration, Aircraft.IsDeactivated, Aircraft.IsLimitedEdition, Aircraft.is_visible_for_all_users," +
                "AircraftPosition.Model, AircraftPosition.SerialNo, AircraftPosition.Manufacturer," +
                "AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev " +
                "FROM Aircraft " +
                $"LEFT JOIN AircraftPosition ON AircraftPosition.AircraftId = Aircraft.id AND AircraftPosition.positiontype = 1 WHERE Aircraft.CustomerId = {customerId}");
            if (dataList == null || dataList.Count == 0) return;
            foreach (string[] item in dataList)
            {
                var aircraft = new Aircraft();
                aircraft.LoadFromListArrayRedux(item);
                
                if (Session.IsLimitedAircraftEdition &&
                    !aircraft.IsLimitedEdition) continue;

                Add(aircraft);
            }
        }
        /// <summary>
        /// Null is ignored. The registration goes into the set before the aircraft goes into the
        /// base list, which keeps both in step.
        /// </summary>
        public void Add(Aircraft? aircraft)
        {
            if (aircraft == null) return;
            _Registrations.Add(aircraft.Registration);
            base.Add(aircraft);
        }

        /// <summary>
        /// Reads all aircraft in the table, with no session or user filter. It returns null when
        /// the query yields nothing, and otherwise a dictionary that may be empty.
        /// </summary>
        public static Dictionary<string, bool>? GetDictionaryOfRegistration()
        {
            var dataList = Session.DatabaseConnector.GetRowsAsStringList("SELECT Aircraft.Registration, Aircraft.IsDeactivated FROM Aircraft");

            var dictionary = new Dictionary<string, bool>();
            if (dataList == null || dataList.Count == 0) return null;
            foreach (var item in dataList)
            {
                if (string.IsNullOrEmpty(item[0])) continue;

                // Rows whose deactivation flag is not text that bool.TryParse accepts, such as
                // "True" or "false", are dropped.
                if (!bool.TryParse(item[1], out var isDeactivated)) continue;

                // If a registration appears more than once, the first row's flag wins.
                dictionary.TryAdd(item[0], isDeactivated);
            }
            return dictionary;
        }

        /// <summary>
        /// Merges the form type ids of all aircraft into ascending order with duplicates removed,
        /// using each id as both key and value. For example, [3, 1] and [1, 5] give 1, 3, 5.
        /// </summary>
        public SortedList<int, int> GetOrderedFormTypeList()
        {
            var list = new SortedList<int, int>();
            foreach (Aircraft aircraft in this)
            {
                var formTypeIds = aircraft.GetOrderedFormTypeList();
                foreach (int id in formTypeIds)
                {
                    if (!list.ContainsKey(id))
                    {
                        list.Add(id, id);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Stops at the first aircraft that reports attachments. An empty list gives false.
        /// </summary>
        public bool HasAttachments()
        {
            foreach (Aircraft aircraft in this)
            {
                if (aircraft.HasAttachments())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Works the same way as HasAttachments: it stops at the first aircraft with appointments
        /// and returns false for an empty list.
        /// </summary>
        public bool HasAppointments()
        {
            foreach (Aircraft aircraft in this)
            {
                if (aircraft.HasAppointments())
                {
                    return true;
                }
            }
            return false;
        }
    }
}

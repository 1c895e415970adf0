/*
 * Represents one time clock as a client object and converts it to and from the grpc TimeClock
 * message. Properties write to backing fields and call DataChange. The message constructor fills
 * them with LockDataChangeEvent set, and ToServiceObject builds the outgoing message that both
 * InsertInternal and UpdateInternal send through WriteTimeClock. GetByGuid and LoadInternal build
 * a fresh ListOfTimeClock and search it, while HasUniqueName queries the server's clock list
 * directly. DeleteInternal removes the clock on the server and from the recently opened items.
 */
using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Database;
using Fennotix.Base.Iam;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    public class ClientTimeClock : BasicObjectExtended
    {
        public static Guid DEFAULT_TIME_CLOCK = new("9c40e076-ca25-474f-ac3a-768ee8d28269");
        public static Guid MANUAL_TIME_CLOCK = new("e7149e65-7df4-4548-8870-660b5a331e9e");

        private Guid timeClockTypeId;
        private string name;
        private string ipaddress;
        private int port;
        private bool active;
        private string androidId;
        private int utcTimezone;

        /// <summary>
        /// Database table name for this object
        /// </summary>
        public const string DATABASE_TABLE_NAME = "TT_TIME_CLOCK";

        /// <summary>
        /// Type of time clock
        /// </summary>
        public Guid TimeClockTypeId
        {
            get => timeClockTypeId;
            set
            {
                // Assigning the current value returns early, so DataChange fires only on a real
                // change, while the other setters call DataChange on every assignment.
                if (value == timeClockTypeId)
                {
                    return;
                }

                timeClockTypeId = value;
                DataChange();
            }
        }

        /// <summary>
        /// Ip Adresse
        /// </summary>
        public string Ipaddress
        {
            get => ipaddress;
            set
            {
                ipaddress = value;
                DataChange();
            }
        }

        /// <summary>
        /// Port
        /// </summary>
        public int Port
        {
            get => port;
            set
            {
                port = value;
                DataChange();
            }
        }

        /// <summary>
        /// True, nutzbar
        /// </summary>
        public bool Active
        {
            get => active;
            set
            {
                active = value;
                DataChange();
            }
        }

        /// <summary>
        /// Name der Stempeluhr
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                name = value;
                DataChange();
            }
        }

        /// <summary>
        /// AndroidId für Stempeluhr Authentifizierung
        /// </summary>
        public string AndroidId
        {
            get => androidId;
            set
            {
                androidId = value;
                DataChange();
            }
        }

        /// <summary>
        /// Zeitzone der Uhr in Stunden
        /// </summary>
        public int UtcTimezone
        {
            get => utcTimezone;
            set
            {
                utcTimezone = value;
                DataChange();
            }
        }

        /// <summary>
        /// Returns the ip address and the port of the clock for identification e.g. in the mainpage
        /// </summary>
        public string IpPort => "(" + Ipaddress + ":" + Port + ")";
        public string TypeName { get; set; }

        public ClientTimeClock()
        {
            // Starts the address as an empty string instead of null, so ToServiceObject does not
            // hand null to the message's IpAddress. This assignment goes through the setter and so
            // calls DataChange.
            Ipaddress = string.Empty;
        }

        public ClientTimeClock(grpc.TimeClock timeClock)
        {
            if (timeClock != null)
            {
                // Every property is assigned between setting LockDataChangeEvent to true and back
                // to false, the same bracket ClientStamp.LoadFromObject uses around its copies.
                LockDataChangeEvent = true;

                Guid = Guid.Parse(timeClock.Guid);
                TimeClockTypeId = Guid.Parse(timeClock.TimeClockTypeId);
                Ipaddress = timeClock.IpAddress;
                Port = timeClock.Port;
                Active = timeClock.Active;
                UtcTimezone = timeClock.UtcTimezone;
                Name = timeClock.Name;
                AndroidId = timeClock.AndroidId;

                LockDataChangeEvent = false;
            }
        }

        private grpc.TimeClock ToServiceObject()
        {
            // Protobuf string fields do not accept null, so AndroidId is replaced by an empty
            // string when it is null or empty.
            grpc.TimeClock timeClockServiceObject = new()
            {
                Guid = Guid.ToString(),
                TimeClockTypeId = TimeClockTypeId.ToString(),
                IpAddress = Ipaddress,
                Port = Port,
                Active = Active,
                UtcTimezone = UtcTimezone,
                Name = Name,
                AndroidId = string.IsNullOrEmpty(AndroidId) ? "" : AndroidId,
            };

            return timeClockServiceObject;
        }

        /// <summary>
        /// Lädt ein Stempeluhr Object anhand der Guid
        /// </summary>
        /// <param name="Guid"></param>
        /// <returns></returns>
        public static ClientTimeClock? GetByGuid(Guid Guid)
        {
            // Builds and loads a whole ListOfTimeClock on each call and returns the first clock
            // with a matching Guid, or null when none matches.
            return new ListOfTimeClock(true).FirstOrDefault(x => x.Guid == Guid);
        }

        /// <summary>
        /// Check if clock name does not exist twice
        /// </summary>
        public bool HasUniqueName()
        {
            string guidAsString = Guid.ToString().ToLower();
            var timeClocks = Session.NetworkClient.GetTimeClocks();
            // True when no other clock has the same name under a case-insensitive current-culture
            // comparison; for example, an existing clock named "front door" blocks "Front Door".
            // The clock itself is skipped by comparing its lowercased Guid string with each
            // message's Guid string, so keeping its own name passes.
            return !timeClocks.Any(x => x.Name.Equals(Name, StringComparison.CurrentCultureIgnoreCase) && x.Guid.Equals(guidAsString) == false);
        }

        #region Backend Interaction

        /// <summary>
        /// Loads the work object with the given id
        /// </summary>
        /// <param name="Guid"></param>
        public override void LoadInternal(Guid Guid)
        {
            // Like GetByGuid, loads the full clock list and copies the matching clock's properties
            // onto this object; if no clock matches, the object is left as it was.
            ClientTimeClock timeClock = new ListOfTimeClock(true).FirstOrDefault(x => x.Guid == Guid);

            if (timeClock != null)
            {
                Guid = timeClock.Guid;
                TimeClockTypeId = timeClock.TimeClockTypeId;
                Ipaddress = timeClock.Ipaddress;
                Port = timeClock.Port;
                Active = timeClock.Active;
                UtcTimezone = timeClock.UtcTimezone;
                Name = timeClock.Name;
                AndroidId = timeClock.AndroidId;
            }
        }

        public override void InsertInternal()
        {
            // Insert and update send the same WriteTimeClock call.
            UpdateInternal();
        }

        public override void UpdateInternal()
        {
            Session.NetworkClient.WriteTimeClock(ToServiceObject());
        }

        protected override void DeleteInternal()
        {
            // After the server delete, the recent-items entry is removed under the table name
            // without its prefix, here "TIME_CLOCK".
            Session.NetworkClient.DeleteTimeClock(Guid);

            //Clear recent items
            RecentlyOpenedItems.DeleteItem(DATABASE_TABLE_NAME.Replace("TT_", ""), Guid);
        }
        #endregion
    }
}

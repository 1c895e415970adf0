using AMOfficeClassLibrary.Resources;

using AMOfficeShared.Base.BasicObjects;
using static AMOfficeShared.Logging;

using Fennotix.Base.Database;
using Fennotix.Base.Iam;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{

    /// <summary>
    /// An item in the stamp list. Decides what exactly happend and when
    /// </summary>
    public class ClientStamp : BasicObjectExtended
    {
        /// <summary>
        /// Numeric values are sent over rpc as the plain Status int and shown through
        /// GetStatusString, so renumbering a member changes the meaning of stored stamps.
        /// </summary>
        public enum STAMP_STATUS_ENUM
        {
            NONE = -1,
            ARRIVES = 0,
            BREAK_BEGIN = 1,
            BREAK_END = 2,
            ABSENCE_BEGIN = 3,
            ABSENCE_END = 4,
            ASSIGNMENT_BEGIN = 5,
            ASSIGNMENT_END = 6,
            LEAVES = 7,
        }

        /// <summary>
        /// Database table name for this object
        /// </summary>
        public const string DATABASE_TABLE_NAME = "TT_STAMP";

        private DateTime stampTime;
        private int status;
        private Guid employeeId;
        private Guid timeClockId;

        /// <summary>
        /// Static and shared by every stamp: while true, CheckStatus lets a stamp without a day,
        /// leaving without arriving and ending a break without beginning one pass.
        /// </summary>
        public static bool IsImport = false;

        public Guid DayId { get; set; }
        private TimeOnly tempStampTime;

        public TimeOnly TempStampTime
        {
            get => tempStampTime;
            set
            {
                tempStampTime = value;
                DataChange();
            }
        }

        public Guid AssignmentId { get; set; }

        public Guid TimeClockId
        {
            get => timeClockId;
            set
            {
                timeClockId = value;
                DataChange();
            }
        }

        public Guid EmployeeId
        {
            get => employeeId;
            set
            {
                employeeId = value;
                DataChange();
            }
        }
        public string EmployeeName { get; set; }
        public string TimeClockName { get; set; }

        public DateTime StampTime
        {
            // The stored value is returned in local time, so LoadFromObject and InsertInternal
            // read local time back, not the value that was assigned.
            get => stampTime.ToLocalTime();
            set
            {
                stampTime = value;
                DataChange();
            }
        }

        public int Status
        {
            get => status;
            set
            {
                status = value;
                DataChange();
            }
        }

        public string StatusString => GetStatusString(Status);

        /// <summary>
        /// Ctor from a rpc protobuf message received from the server
        /// Protobuf is returning DateTime kind UTC
        /// </summary>
        /// <param name="stamp"></param>
        public ClientStamp(grpc.Stamp stamp)
        {
            if (stamp != null)
            {
                // Guid, DayId and EmployeeId are parsed without a check, so an empty or malformed
                // string in the message throws FormatException here.
                Guid = Guid.Parse(stamp.Guid);
                DayId = Guid.Parse(stamp.DayId);
                if (!string.IsNullOrEmpty(stamp.AssignmentId))
                {
                    AssignmentId = Guid.Parse(stamp.AssignmentId);
                }
                else
                {
                    AssignmentId = Guid.Empty;
                }

                if (!string.IsNullOrEmpty(stamp.TimeClockId))
                {
                    TimeClockId = Guid.Parse(stamp.TimeClockId);
                }
                else //Eventuelle Uhrenzuweisung wird zu TimeClockId Empty
                {
                    TimeClockId = Guid.Empty;
                }

                EmployeeId = Guid.Parse(stamp.EmployeeId);
                //To LocalTime, without the zone shift the write added
                StampTime = AdjustTimeStampToZone(stamp.StampTime.ToDateTime(), -1);
                // All setters call DataChange here because LockDataChangeEvent is not set, unlike
                // LoadFromObject.
                Status = stamp.Status;
            }
        }
#pragma warning disable CS8618 // Non-nullable field 'employeeId' must contain a value when exiting constructor. Consider declaring it as nullable.
        public ClientStamp()
        {
        }

        /// <summary>
        /// Create an object of type stamp. This object can be sent via rpc to the server
        /// Protobuf ist storing all times UTC
        /// </summary>
        /// <returns></returns>
        public grpc.Stamp ConvertToServiceObject()
        {
            // Seconds are dropped below, so a stamp at 11:11:45 is sent as 11:11:00 UTC and
            // comparisons after a round trip work at minute precision.
            DateTime StampTimeAsUtc = AdjustTimeStampToZone(stampTime).ToUniversalTime();
            //SpecifyKind needed so Timestamp.FromDateTime doesnt recognize the time as LOCAL time.
            //If that is the case then it would try to convert the allready UTC time from local time to UTC
            //eg. time: 11:11am is ok, would store 11:11am in UTC, but as it recognizes it as local time
            //and the zone is eg: UTC+1 it would try to convert from 11:11am+1 to utc 11:11am
            grpc.Stamp stampServiceObject = new()
            {
                Guid = Guid.ToString(),
                DayId = DayId.ToString(),
                AssignmentId = AssignmentId.ToString(),
                TimeClockId = TimeClockId.ToString(),
                EmployeeId = EmployeeId.ToString(),
                StampTime = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.SpecifyKind(new DateTime(StampTimeAsUtc.Year, StampTimeAsUtc.Month, StampTimeAsUtc.Day, StampTimeAsUtc.Hour, StampTimeAsUtc.Minute, 0), DateTimeKind.Utc)),
                Status = Status,
            };

            return stampServiceObject;
        }

        /// <summary>
        /// Load guid object from another Client object
        /// </summary>
        /// <param name="stamp"></param>
        public void LoadFromObject(ClientStamp stamp)
        {
            if (stamp == null)
            {
                return;
            }

            // Suppresses DataChange for each assignment so copying a loaded stamp does not mark
            // the object as changed.
            LockDataChangeEvent = true;

            Guid = stamp.Guid;
            DayId = stamp.DayId;
            AssignmentId = stamp.AssignmentId;
            TimeClockId = stamp.TimeClockId;
            EmployeeId = stamp.EmployeeId;
            StampTime = stamp.StampTime;
            Status = stamp.Status;

            LockDataChangeEvent = false;
        }

        /// <summary>
        /// Returns "true" if the stamp was earlier than 2 years ago from current date
        /// </summary>
        /// <returns></returns>
        public bool OlderThan2Years()
        {
            // Compares whole dates only; with today 2024-05-10 a stamp on 2022-05-09 is older, one
            // on 2022-05-10 is not.
            DateOnly twoYearsAgo = DateOnly.FromDateTime(DateTime.Now.AddYears(-2));
            return twoYearsAgo > DateOnly.FromDateTime(this.StampTime.Date);
        }

        /// <summary>
        /// Check if the stamp is valid on the given day
        /// </summary>
        /// <param name="day"></param>
        /// <param name="status"></param>
        /// <exception cref="Exception"></exception>
        public static void CheckStatus(ClientDay day, int status, bool advanced = false)
        {
            if (day == null)
            {
                // With no day, only ARRIVES (0) or NONE (-1) are accepted; every higher status
                // means the employee never arrived, unless IsImport is set.
                if (status > (int)STAMP_STATUS_ENUM.ARRIVES && IsImport == false)
                {
                    throw new Exception(Resources.MsgNotStampedIn);
                }
            }
            else
            {
                //Now we need to check if the stampings are loaded, if not, load them
                if (!day.ListOfStamps.Any())
                {
                    day.LoadStamps();
                }

                if (status == (int)STAMP_STATUS_ENUM.ARRIVES && day.StampIn != null)
                {
                    throw new Exception(string.Format(Resources.MsgAlreadyStampedIn, day.Date.ToShortDateString()));
                }

                if (status == (int)STAMP_STATUS_ENUM.LEAVES && day.StampOut != null)
                {
                    throw new Exception(string.Format(Resources.MsgAlreadyStampedOut, day.Date.ToShortDateString()));
                }

                if (status == (int)STAMP_STATUS_ENUM.BREAK_BEGIN && day.BreakBegin != null)
                {
                    throw new Exception(Resources.MsgAlreadyOnBreak);
                }

                if (status == (int)STAMP_STATUS_ENUM.BREAK_END && day.BreakEnd != null)
                {
                    throw new Exception(Resources.MsgAlreadyFinishedBreak);
                }

                // Duplicate checks above also apply during import; only the missing-predecessor
                // checks are skipped.
                if (!IsImport && status == (int)STAMP_STATUS_ENUM.LEAVES && day.StampIn == null)
                {
                    throw new Exception(Resources.MsgNotStampedIn);
                }

                if (!IsImport && status == (int)STAMP_STATUS_ENUM.BREAK_END && day.BreakBegin == null)
                {
                    throw new Exception(Resources.MsgNotOnBreak);
                }
            }
        }

        /// <summary>
        /// Stampings in DB are stored relative to UTC + 1. Adds the difference between UTC + 1 and the local offset
        /// when written (direction 1) and takes it off when read (direction -1)
        /// </summary>
        private static DateTime AdjustTimeStampToZone(DateTime dt, int direction = 1)
        {
            // Only BaseUtcOffset is used, so daylight saving time is ignored. With a base offset
            // of UTC+0 one hour is added, with UTC+2 one hour is subtracted, and at UTC+1 the
            // value is unchanged.
            if (new TimeSpan(1, 0, 0) != System.TimeZoneInfo.Local.BaseUtcOffset)
            {
                dt = dt.AddHours(direction * (System.TimeSpan.FromTicks(new TimeSpan(1, 0, 0).Ticks -System.TimeZoneInfo.Local.BaseUtcOffset.Ticks).TotalSeconds)/3600);
            }

            return dt;
        }

        /// <summary>
        /// Returns the human readable stamping string
        /// </summary>
        /// <param name="stat"></param>
        /// <returns></returns>
        private static string GetStatusString(int stat)
        {
            var statusEnum = ((STAMP_STATUS_ENUM)stat);

            return statusEnum switch
            {
                STAMP_STATUS_ENUM.NONE =>              Resources.stamp_none,
                STAMP_STATUS_ENUM.ARRIVES =>           Resources.stamp_arrives,
                STAMP_STATUS_ENUM.BREAK_BEGIN =>       Resources.stamp_breakbegin,
                STAMP_STATUS_ENUM.BREAK_END =>         Resources.stamp_breakend,
                STAMP_STATUS_ENUM.ABSENCE_BEGIN =>     Resources.stamp_absencebegin,
                STAMP_STATUS_ENUM.ABSENCE_END =>       Resources.stamp_absenceend,
                STAMP_STATUS_ENUM.ASSIGNMENT_BEGIN =>  Resources.stamp_assignmentbegin,
                STAMP_STATUS_ENUM.ASSIGNMENT_END =>    Resources.stamp_assignmentend,
                STAMP_STATUS_ENUM.LEAVES =>            Resources.stamp_leaves,
                _ =>                                   Resources.stamp_unknown,
            };
        }

        #region Backend Interaction
        protected override void DeleteInternal()
        {
            // The stamp is deleted first so that the reload below counts only the remaining stamps
            // of its day.
            Session.NetworkClient.DeleteStamp(Guid);

            ListOfStamps Stamps = new();

            //After deletion, check if the day still has any stampings. If not, remove it entirely
            Stamps.LoadByDay(DayId);
            // A day left without any stamp is removed too, so no empty day stays behind.
            if (!Stamps.Any())
            {
                Session.NetworkClient.DeleteDay(DayId);
            }

            //Clear recent items
            RecentlyOpenedItems.DeleteItem(DATABASE_TABLE_NAME.Replace("TT_", ""), Guid);
        }

        public override void LoadInternal(Guid guid)
        {
            LoadFromObject(Session.NetworkClient.GetStamp(guid));
        }

        /// <summary>
        /// Nothing is written here; stamps reach the backend only through InsertInternal and
        /// UpdateInternal.
        /// </summary>
        protected override bool SaveInternal()
        {
            return true;
        }

        public override void InsertInternal()
        {
            // An empty DayId means the day is found or created from employee and stamp date, and
            // the stamp is checked before any day is inserted.
            if (DayId == Guid.Empty) //Filialnutzer kann keine alten Stempelungen öffnen -> immer neu (muss auch nicht)
            {
                ClientEmployee ParentEmployee = ClientEmployee.GetByGuid(EmployeeId);
                ClientDay day = ClientDay.GetClientDay(EmployeeId, StampTime);
                // Checked before a new day exists, so an invalid stamp throws without leaving an
                // empty day behind.
                CheckStatus(day, Status, advanced: false);

                //If no day exists yet, create new ClientDay
                if (day == null)
                {
                    ClientDay NewWorkingDay = new ClientDay(ParentEmployee, DateOnly.FromDateTime(StampTime));

                    NewWorkingDay.Insert();
                    DayId = NewWorkingDay.Guid;
                }
                else
                {
                    DayId = day.Guid;
                }
            }
            else
            {
                ClientDay day = ClientDay.GetClientDay(DayId);
                CheckStatus(day, Status, advanced: false);
            }

            // Sent only after DayId is set, since the stamp is written with its day reference.
            Session.NetworkClient.WriteStamp(ConvertToServiceObject());
        }

        public override void UpdateInternal()
        {
            Session.NetworkClient.WriteStamp(ConvertToServiceObject());
        }
        #endregion
    }
}

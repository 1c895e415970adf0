using AMOfficeClassLibrary.Resources;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;
using AMOfficeShared.Enums;
using Google.Protobuf.WellKnownTypes;

namespace Fennotix.Base.Timetracking
{
	/// <summary>
	/// Type of ClientDay and provides all functions to work with them.
	/// </summary>
	public class ClientDay : BasicObjectExtended
	{
		// Auxiliary variable
		private ClientWorkTimeModel _wtm;

		/// <summary>
		/// The name of the table in the database.
		/// </summary>
		public const string DATABASE_TABLE_NAME = "TT_DAY";

		/// <summary>
		/// Gets or sets <see cref="ListOfStamps"/>
		/// </summary>
		public ListOfStamps ListOfStamps { get; set; } = [];

		#region Constructors

		/// <summary>
		/// Constructor for converting a <see cref="VallaVo.Day"/> into a ClientDay.
		/// </summary>
		public ClientDay(VallaVo.Day day)
		{
			// Input is null
			if (day is null)
			{
				// A null service object leaves every property at its default, so the Guids stay
				// Guid.Empty and Date stays DateOnly.MinValue.
				return;
			}

			// Guid.Parse throws on a malformed or empty id string, so a service object with any
			// unset id field fails here rather than loading as empty.
			Guid = Guid.Parse(day.Guid);
			EmployeeId = Guid.Parse(day.EmployeeId);
			DayTypeId = Guid.Parse(day.DayTypeId);
			WorkTimeModelId = Guid.Parse(day.WorkTimeModelId);
			Active = day.Active;

			// A missing planned time maps to DateTime.MinValue, which the rest of the class uses
			// as the "not set" marker.
			if (day.PlannedWorkBegin is not null)

				PlannedWorkBegin = day.PlannedWorkBegin.ToDateTime();
			else
				PlannedWorkBegin = DateTime.MinValue;

			if (day.PlannedWorkEnd is not null)
				PlannedWorkEnd = day.PlannedWorkEnd.ToDateTime();
			else
				PlannedWorkEnd = DateTime.MinValue;

			WorkTimeBalanceCalced = day.WorkTimeBalanceCalced;
			// Only the calendar date is kept; any time-of-day part in the timestamp is dropped.
			Date = DateOnly.FromDateTime(day.Date.ToDateTime());
		}

		/// <summary>
		/// Basic constructor.
		/// </summary>
		public ClientDay()
		{
			Guid = Guid.Empty;
			EmployeeId = Guid.Empty;
			DayTypeId = Guid.Empty;
			WorkTimeModelId = Guid.Empty;
			Active = false;
			PlannedWorkBegin = DateTime.MinValue;
			PlannedWorkEnd = DateTime.MinValue;
			WorkTimeBalanceCalced = false;
			Date = DateOnly.MinValue;
			ListOfStamps = [];
		}

		/// <summary>
		/// Constructor to only set local properties.
		/// </summary>
		public ClientDay(Guid dayTypeId, Guid employeeId) : this()
		{
			DayTypeId = dayTypeId;
			EmployeeId = employeeId;
		}

		/// <summary>
		/// Constructor for building days without ids.
		/// </summary>
		public ClientDay(ClientEmployee employee, DateOnly date)
		{
			// This is the only constructor that mints a new Guid, so days built here can be
			// inserted without a server-assigned id.
			Guid = Guid.NewGuid();
			EmployeeId = employee.Guid;
			// First throws if no day type carries this German name, so the day-type list must be
			// loaded before this constructor runs.
			DayTypeId = Iam.Session.GetListOfDayType().First(x => x.NameDe == "Arbeitstag").Guid;
			WorkTimeModelId = employee.WorkTimeModelId;
			Active = true;
			WorkTimeBalanceCalced = false;
			Date = date;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the employee id associated with this day.
		/// </summary>
		public Guid EmployeeId { get; set; }

		/// <summary>
		/// Gets or sets the reference to the employee associated with this day.
		/// </summary>
		public ClientEmployee Employee { get; set; }

		/// <summary>
		/// Gets or sets the id of the assigned daytype.
		/// </summary>
		public Guid DayTypeId { get; set; }

		/// <summary>
		/// Gets the DayTypeId as a string.
		/// </summary>
		public string DayTypeIdAsString
		{
			get
			{
				return DayTypeId.ToString();
			}
		}

		/// <summary>
		/// Gets the reference to the assigned DayType.
		/// </summary>
		public ClientDayType DayType
		{
			get
			{
				// Null when the id matches no loaded day type; the string properties below rely on
				// ?. to handle that.
				return Iam.Session.GetListOfDayType().FirstOrDefault(x => x.Guid == DayTypeId);
			}
		}

		/// <summary>
		/// Gets or sets the id of the worktimemodel.
		/// </summary>
		public Guid WorkTimeModelId { get; set; }

		/// <summary>
		/// Gets or sets active.
		/// </summary>
		public bool Active { get; set; }

		/// <summary>
		/// Gets or sets the planned work begin.
		/// </summary>
		public DateTime PlannedWorkBegin { get; set; }

		/// <summary>
		/// Gets or sets the planned work end.
		/// </summary>
		public DateTime PlannedWorkEnd { get; set; }

		/// <summary>
		/// Gets or sets if worktime balance of the day is already calculated and added to the users current balance forever.
		/// </summary>
		public bool WorkTimeBalanceCalced { get; set; }

		/// <summary>
		/// Gets or sets the date the day instance belongs to.
		/// </summary>
		public DateOnly Date { get; set; }

		/// <summary>
		/// Gets the stamp in.
		/// </summary>
		public ClientStamp StampIn
		{
			get
			{
				// Stamps are ignored for every day type that IsWorkDay rejects, even if
				// ListOfStamps holds some.
				if (!IsWorkDay)
					return null;

				// Only the first matching stamp counts; a second stamp-in later in the list is
				// never seen.
				return ListOfStamps.FirstOrDefault(x => x.Status == ClientStampStatus.StampIn);
			}
		}

		private DateTime StampInTime
		{
			get
			{
				// DateTime.MinValue is the "no stamp" marker that StampInTimeString turns into an
				// empty string.
				if (!IsWorkDay || StampIn is null)
					return DateTime.MinValue;

				return StampIn.StampTime;
			}
		}

		/// <summary>
		/// Gets the string representation of the stamp in time.
		/// </summary>
		public string StampInTimeString
		{
			get
			{
				var time = StampInTime;

				if (time == DateTime.MinValue)
					return string.Empty;

				return time.ToString("HH:mm");
			}
		}

		/// <summary>
		/// Gets the stamp out.
		/// </summary>
		public ClientStamp StampOut
		{
			get
			{
				if (!IsWorkDay)
					return null;

				return ListOfStamps.FirstOrDefault(x => x.Status == ClientStampStatus.StampOut);
			}
		}

		private DateTime StampOutTime
		{
			get
			{
				if (!IsWorkDay || StampOut is null)
					return DateTime.MinValue;

				return StampOut.StampTime;
			}
		}

		/// <summary>
		/// Gets the string representation of the stamp out time.
		/// </summary>
		public string StampOutTimeString
		{
			get
			{
				var time = StampOutTime;
				if (time == DateTime.MinValue)
					return string.Empty;

				return time.ToString("HH:mm");
			}
		}

		/// <summary>
		/// Gets the stamp for a break begin.
		/// </summary>
		public ClientStamp BreakBegin
		{
			get
			{
				if (!IsWorkDay)
					return null;

				return ListOfStamps.FirstOrDefault(x => x.Status == ClientStampStatus.BreakBegin);
			}
		}

		/// <summary>
		/// Gets the stamp for a break end.
		/// </summary>
		public ClientStamp BreakEnd
		{
			get
			{
				if (!IsWorkDay)
					return null;

				return ListOfStamps.FirstOrDefault(x => x.Status == ClientStampStatus.BreakEnd);
			}
		}

		/// <summary>
		/// Gets the break time of this day.
		/// </summary>
		public TimeSpan BreakTime
		{
			get
			{
				if (!IsWorkDay)
					return TimeSpan.Zero;

				// The model is cached in _wtm here, and WorkTimeBalance and GetDayDescription
				// reuse it without reloading.
				_wtm = GetWtm();
				if (_wtm is null)
					return TimeSpan.Zero;

				// The model's BreakTime is in minutes and is the minimum break; a shorter stamped
				// break is raised to it.
				var minimal = new TimeSpan(0, _wtm.BreakTime, 0);

				// With either break stamp missing, the minimum break is still charged.
				if (BreakBegin is null || BreakEnd is null)
					return minimal;

				var start = BreakBegin.StampTime;
				var end = BreakEnd.StampTime;
				var difference = end - start;

				if (difference > minimal)
					return difference.Add(new TimeSpan(0, 0, 0, 0, -difference.Milliseconds, -difference.Microseconds));
				else
					return minimal;
			}
		}

		/// <summary>
		/// Gets the string representation for the break time.
		/// </summary>
		public string BreakTimeString
		{
			get
			{
				var result = BreakTime;
				if (result == TimeSpan.Zero)
					return string.Empty;

				return result.ToString(@"hh\:mm");
			}
		}

		/// <summary>
		/// Gets the absence time of this day.
		/// </summary>
		public TimeSpan AbsenceTime
		{
			get
			{
				TimeSpan time = TimeSpan.Zero;

				if (!IsWorkDay)
					return time;

				// Leave stamps are paired in list order: each begin opens a new pair and each end
				// closes the most recent one; an end before any begin closes nothing.
				var leavePairs = new List<ClientStamp[]>();

				for (int i = 0; i < ListOfStamps.Count; i++)
				{
					if (ListOfStamps[i].Status == ClientStampStatus.TemporaryLeaveBegin)
						leavePairs.Add([ListOfStamps[i]]);

					if (ListOfStamps[i].Status == ClientStampStatus.TemporaryLeaveEnd && leavePairs.Count > 0)
						leavePairs[leavePairs.Count - 1] = [leavePairs[leavePairs.Count - 1][0], ListOfStamps[i]];
				}

				var durations = new List<TimeSpan>();
				foreach (var pair in leavePairs)
					if (pair.Length == 2)
						durations.Add(pair[1].StampTime - pair[0].StampTime);

				foreach (var span in durations)
					time += span;

				return time.Add(new TimeSpan(0, 0, 0, 0, -time.Milliseconds, -time.Microseconds));
			}
		}

		/// <summary>
		/// Gets the string representation of the absence time.
		/// </summary>
		public string AbsenceTimeString
		{
			get
			{
				TimeSpan result = AbsenceTime;
				if (result == TimeSpan.Zero)
					return string.Empty;

				return result.ToString(@"hh\:mm");
			}
		}

		/// <summary>
		/// Gets the actual worktime this day run by the user.
		/// </summary>
		public TimeSpan WorkTime
		{
			get
			{
				TimeSpan time = TimeSpan.Zero;

				if (!IsWorkDay)
					return time;

				if (StampOut is null || StampOut.Guid == Guid.Empty ||
					StampIn is null || StampIn.Guid == Guid.Empty ||
					BreakTime == TimeSpan.MinValue)
					return TimeSpan.Zero;

				// Seconds and below are dropped from both stamps, so 08:00:59 to 16:30:10 counts
				// as 08:00 to 16:30.
				var start = new DateTime(StampIn.StampTime.Year, StampIn.StampTime.Month, StampIn.StampTime.Day, StampIn.StampTime.Hour, StampIn.StampTime.Minute, 0, StampIn.StampTime.Kind);
				var end = new DateTime(StampOut.StampTime.Year, StampOut.StampTime.Month, StampOut.StampTime.Day, StampOut.StampTime.Hour, StampOut.StampTime.Minute, 0, StampOut.StampTime.Kind);

				// Example: 08:00 to 16:30 with a 30-minute break and 15 minutes of leave gives
				// 07:45.
				time = end - start - BreakTime - AbsenceTime;

				return time.Add(new TimeSpan(0, 0, 0, 0, -time.Milliseconds, -time.Microseconds));
			}
		}

		/// <summary>
		/// Gets the string representation of the worktime.
		/// </summary>
		public string WorkTimeString
		{
			get
			{
				TimeSpan result = WorkTime;
				if (result == TimeSpan.Zero)
					return string.Empty;
				return result.ToString(@"hh\:mm");
			}
		}

		/// <summary>
		/// Gets the workingtime balance of this day.
		/// </summary>
		public TimeSpan WorkTimeBalance
		{
			get
			{
				if (!IsWorkDay)
					return TimeSpan.Zero;

				// A day with no complete in/out pair has zero work time and therefore no balance,
				// not a full negative target.
				if (WorkTime == TimeSpan.Zero)
					return TimeSpan.Zero;

				// This throws if no work-time model matches WorkTimeModelId, since _wtm stays
				// null.
				if (_wtm is null)
					_wtm = GetWtm();

				var workTimeTarget = _wtm.WorkTimeTarget;

				if (DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF)
					workTimeTarget = (_wtm.WorkTimeTarget / 2) - _wtm.BreakTime;

				return WorkTime - new TimeSpan(0, workTimeTarget, 0);
			}
		}

		/// <summary>
		/// Gets the string representation of the worktimebalance.
		/// </summary>
		public string WorkTimeBalanceString
		{
			get
			{
				TimeSpan result = WorkTimeBalance;
				if (result == TimeSpan.Zero)
					return string.Empty;

				// Custom TimeSpan formats print no sign, so the minus is written as a literal for
				// negative balances.
				if (result.Hours < 0 || result.Minutes < 0)
					return result.ToString(@"\-hh\:mm");
				else
					return result.ToString(@"hh\:mm");
			}
		}

		/// <summary>
		/// Gets the type of day as a string in the current language.
		/// </summary>
		public string DayTypeString
		{
			get
			{
				return DayType?.LocalizedName;
			}
		}

		/// <summary>
		/// Gets the type of day as a string in german.
		/// </summary>
		public string DayTypeStringDE
		{
			get
			{
				return DayType?.NameDe;
			}
		}

		/// <summary>
		/// Gets the type of day as a string in english.
		/// </summary>
		public string DayTypeStringEN
		{
			get
			{
				return DayType?.NameEn;
			}
		}

		/// <summary>
		/// Gets the shortcut of the type of day.
		/// </summary>
		public string ShortDayTypeString
		{
			get
			{
				return DayType?.Shortcut;
			}
		}

		/// <summary>
		/// Gets the employee name by the employee id.
		/// </summary>
		public string EmployeeName
		{
			get
			{
				return Iam.Session.GetListOfEmployee().FirstOrDefault(x => x.Guid.Equals(EmployeeId))?.NameString;
			}
		}

		/// <summary>
		/// Gets the worktimebalanceposition 1 if positive -1 if negative and 0 if 00:00
		/// </summary>
		public int WorkTimeBalancePositive
		{
			get
			{
				// Active days always report 0, whatever their balance.
				if (Active)
					return 0;
				TimeSpan positiveOrNegative;
				int minutes = 0;

				if (WorkTimeBalance.TotalMinutes != 0)
					minutes = (int)WorkTimeBalance.TotalMinutes;

				if (minutes != 0)
				{
					positiveOrNegative = new(0, minutes, 0);
				}
				else
				{ return 0; }

				if (positiveOrNegative == new TimeSpan(0))
					return 0;
				if (positiveOrNegative > new TimeSpan(0))
					return 1;
				else
					return -1;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day lies in the past..
		/// </summary>
		public bool IsPast
		{
			get
			{
				return Date < DateOnly.FromDateTime(DateTime.Now);
			}
		}

		public ClientDayStatusEnum TempStatus { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// Gets a value indicating if the day contains a weekend day.
		/// </summary>
		public bool IsWeekendDay
		{
			get
			{
				return Date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a comp. day.
		/// </summary>
		public bool IsCompDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_COMPENSATIONDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a free day.
		/// </summary>
		public bool IsFreeDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_FREEDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a holiday.
		/// </summary>
		public bool IsHoliday
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_HOLIDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a ill day.
		/// </summary>
		public bool IsIllDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_ILLDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a planned day.
		/// </summary>
		public bool IsPlannedDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_PLANNED;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a school day.
		/// </summary>
		public bool IsSchoolDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_VACATIONSCHOOL;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a school day half.
		/// </summary>
		public bool IsSchoolDayHalf
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_VACATIONSCHOOL_HALF;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a sick day.
		/// </summary>
		public bool IsSickDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_SICKDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a special leave day.
		/// </summary>
		public bool IsSpecialLeaveDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_SPECIALLEAVE;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a vacation day.
		/// </summary>
		public bool IsVacationDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a vacation day half.
		/// </summary>
		public bool IsVacationDayHalf
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF;
			}
		}

		/// <summary>
		/// Gets a value indicating if the day contains a work day.
		/// </summary>
		public bool IsWorkDay
		{
			get
			{
				return DayTypeId == Constants.GUID_DAY_TYPE_WORKDAY || DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF;
			}
		}

		/// <summary>
		/// Gets the abbreviation of the weekday.
		/// </summary>
		public string Abbreviation
		{
			get
			{
				return Date.ToString("ddd");
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Converts the properties of this <see cref="ClientDay"/> object to a <see cref="VallaVo.Day"/> object.
		/// </summary>
		public VallaVo.Day ConvertToServiceObject()
		{
			return new VallaVo.Day
			{
				Guid = Guid.ToString(),
				EmployeeId = EmployeeId.ToString(),
				DayTypeId = DayTypeId.ToString(),
				WorkTimeModelId = WorkTimeModelId.ToString(),
				WorkTimeBalanceCalced = WorkTimeBalanceCalced,
				Active = Active,
				Date = DateTime.SpecifyKind(Date.ToDateTime(default), DateTimeKind.Utc).ToTimestamp()
			};
		}

		public bool OlderThan2Years()
		{
			// Compares with today's local date two years back; a day exactly on that boundary is
			// not older.
			return DateOnly.FromDateTime(DateTime.Now.AddYears(-2)) > Date;
		}

		public static ClientDay GetClientDay(Guid employeeGuid, DateTime date)
		{
			return Iam.Session.NetworkClient.GetDay(employeeGuid, date);
		}

		public static ClientDay GetClientDay(Guid guid)
		{
			return Iam.Session.NetworkClient.GetDay(guid);
		}

		public void LoadStamps()
		{
			ListOfStamps.Clear();
			ListOfStamps.AddRange(Iam.Session.NetworkClient.GetStampsByDay(Guid));
		}

		public string GetDayDescription()
		{
			string result = string.Empty;

			// A description is built only for this one day type; every other type, and a type that
			// is not in the loaded list, returns an empty string.
			if (DayType?.Guid == Constants.GUID_DAY_TYPE_WORKDAY)
			{
				if (_wtm is null)
					_wtm = GetWtm();

				if (_wtm is null)
					return result;

				string workString = string.Empty;
				string stampInString = string.Empty;
				string stampOutString = string.Empty;

				// Index 0 throws if the service returns no system settings.
				ClientSystemSettings set = new(Iam.Session.NetworkClient.GetSystemSettings()[0]);

				if (StampIn is not null)
					stampInString = string.Format(Resources.stampedIn, StampIn.StampTime.ToString("HH:mm"));

				if (StampOut is not null)
					stampOutString = string.Format(Resources.stampedOut, StampOut.StampTime.ToString("HH:mm"));

				if (StampIn is not null && StampOut is not null)
					workString = string.Format(Resources.WorkTime, WorkTime.Hours, WorkTime.Minutes);

				// The employee name leads, followed by work time, stamp-in and stamp-out, each on
				// its own line when present.
				result = EmployeeName;

				if (!string.IsNullOrEmpty(workString))
					result = string.Format("{0}{1}{2}", result, Environment.NewLine, workString);
				if (!string.IsNullOrEmpty(stampInString))
					result = string.Format("{0}{1}{2}", result, Environment.NewLine, stampInString);
				if (!string.IsNullOrEmpty(stampOutString))
					result = string.Format("{0}{1}{2}", result, Environment.NewLine, stampOutString);
			}

			return result;
		}

		public override void LoadInternal(Guid Guid)
		{
			// A null result from the service leaves the current values, but stamps still load for
			// the current Guid.
			LoadFromObject(GetClientDay(Guid));
			LoadStamps();
		}

		public override void InsertInternal()
		{
			if (Employee != null)
			{
				// Inserting a full or half vacation day counts one day against remaining vacation,
				// but only when Employee is set.
				if (DayTypeId == AMOfficeShared.Constants.GUID_DAY_TYPE_VACATIONDAY ||
					DayTypeId == AMOfficeShared.Constants.GUID_DAY_TYPE_VACATIONDAY_HALF)
				{
					Employee.SetRemainingVacations(false, -1);
				}
			}

			// Vacation is adjusted before the write, so a failed write leaves the count already
			// changed.
			Iam.Session.NetworkClient.WriteDay(ConvertToServiceObject());
		}

		public override void UpdateInternal()
		{
			Iam.Session.NetworkClient.WriteDay(ConvertToServiceObject());
		}

		/// <summary>
		/// Deletes this day.
		/// </summary>
		protected override void DeleteInternal()
		{
			if (Employee != null)
			{
				if (DayTypeId == AMOfficeShared.Constants.GUID_DAY_TYPE_VACATIONDAY ||
					DayTypeId == AMOfficeShared.Constants.GUID_DAY_TYPE_VACATIONDAY_HALF)
				{
					// Deleting a vacation day gives the day back; a half day also returns a full
					// 1, as on insert.
					Employee.SetRemainingVacations(false, 1);
				}
			}

			Iam.Session.NetworkClient.DeleteDay(Guid);
			// The recently-opened store keys items by the table name without the "TT_" prefix.
			Database.RecentlyOpenedItems.DeleteItem(DATABASE_TABLE_NAME.Replace("TT_", ""), this.Guid);
		}

		/// <summary>
		/// Helper method to copy the properties of a <see cref="ClientDay"/>.
		/// </summary>
		private void LoadFromObject(ClientDay day)
		{
			// Employeeday is null
			if (day is null)
			{
				return;
			}

			Guid = day.Guid;
			EmployeeId = day.EmployeeId;
			DayTypeId = day.DayTypeId;
			WorkTimeModelId = day.WorkTimeModelId;
			Active = day.Active;
			PlannedWorkBegin = day.PlannedWorkBegin;
			PlannedWorkEnd = day.PlannedWorkEnd;
			WorkTimeBalanceCalced = day.WorkTimeBalanceCalced;
			Date = day.Date;
		}

		/// <summary>
		/// Gets the worktimemodel of this day.
		/// </summary>
		private ClientWorkTimeModel GetWtm()
		{
			// Null when no loaded model matches; BreakTime and GetDayDescription check for that.
			return Iam.Session.GetListOfWorkTimeModel().FirstOrDefault(x => x.Guid == WorkTimeModelId);
		}

		#endregion Methods
	}
}

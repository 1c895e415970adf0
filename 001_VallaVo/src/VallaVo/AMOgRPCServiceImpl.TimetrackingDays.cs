/*
 * Serves employees, their days and their stamps over gRPC, and works out the balance that follows
 * from them. Each call opens its own context, so state lives only in the database. Tablet stamps
 * go through TabletStamp. It picks the day from the clock's time zone, checks the wanted status
 * against that day's stamps, creates a missing day and stores the stamp. Then, as
 * GetBalanceSnapshot also does, it asks Balance for the employee's balance. Balance sums
 * DayBalance over the days not yet folded into the stored balance. The helpers at the end convert
 * rows to messages and keep days sorted by date and stamps by time.
 */
using System.Linq.Expressions;
using AMOfficeShared;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.EntityFrameworkCore;
using StampStatus = Fennotix.Base.Timetracking.ClientStamp.STAMP_STATUS_ENUM;
using TT = PRITEVIKTimetracking.Classes;

namespace VallaVo
{
    /// <summary>
    /// Time tracking: employees, their days and stamps, and what follows from them (balance,
    /// vacation days, activity). A day's balance is computed as ClientDay computes it.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        /// <summary>
        /// Stamp status as ClientStamp.STAMP_STATUS_ENUM numbers it.
        /// </summary>
        private const int STAMP_NONE = (int)StampStatus.NONE, STAMP_ARRIVES = (int)StampStatus.ARRIVES,
            STAMP_BREAK_BEGIN = (int)StampStatus.BREAK_BEGIN, STAMP_BREAK_END = (int)StampStatus.BREAK_END,
            STAMP_ABSENCE_BEGIN = (int)StampStatus.ABSENCE_BEGIN, STAMP_ABSENCE_END = (int)StampStatus.ABSENCE_END,
            STAMP_LEAVES = (int)StampStatus.LEAVES;

        #endregion

        #region Employees

        /// <summary>
        /// Find by primary key. An unknown guid leaves Employee unset, and a null message field is
        /// simply not sent.
        /// </summary>
        public override Task<GetEmployeeResponse> GetEmployee(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.Employee employee = db.Employees.Find(ToGuid(request.Guid));
            return Task.FromResult(new GetEmployeeResponse { Employee = employee == null ? null : new Employee(employee) });
        }

        /// <summary>
        /// The employee linked to the user of the guid.
        /// </summary>
        public override Task<GetEmployeeResponse> GetEmployeeByUser(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid userId = ToGuid(request.Guid);
            // The match is on the employee's user reference, not on its own guid. An empty request
            // guid therefore matches employees whose user reference is Guid.Empty.
            TT.Employee employee = db.Employees.FirstOrDefault(e => e.PritevikUserId == userId);
            return Task.FromResult(new GetEmployeeResponse { Employee = employee == null ? null : new Employee(employee) });
        }

        public override Task<GetEmployeesResponse> GetAllEmployees(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetEmployeesResponse response = new GetEmployeesResponse();
            // Sorted by stamp card number in SQL; the messages are built in memory after
            // AsEnumerable.
            response.Employees.AddRange(db.Employees.OrderBy(e => e.StampCardNumber).AsEnumerable().Select(e => new Employee(e)));
            return Task.FromResult(response);
        }

        public override Task<GetEmployeesResponse> GetEmployeesByWorkTimeModel(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid modelId = ToGuid(request.Guid);
            GetEmployeesResponse response = new GetEmployeesResponse();
            response.Employees.AddRange(db.Employees.Where(e => e.WorkTimeModelId == modelId).OrderBy(e => e.StampCardNumber).AsEnumerable().Select(e => new Employee(e)));
            return Task.FromResult(response);
        }

        /// <summary>
        /// Whether the user of the guid is linked to an employee.
        /// </summary>
        public override Task<SuccessResponse> HasTTEmployee(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid userId = ToGuid(request.Guid);
            // This is the same user-reference match as GetEmployeeByUser, run as a single EXISTS
            // query.
            return Success(db.Employees.Any(e => e.PritevikUserId == userId));
        }

        /// <summary>
        /// An employee is active until released: while not released, or while the release date
        /// is today or still to come.
        /// </summary>
        static Expression<Func<TT.Employee, bool>> IsActive()
        {
            // today is computed once, when the expression is built, and enters the query as a
            // captured value. It is taken from the server's local clock.
            DateOnly today = DateOnly.FromDateTime(DateTime.Now);
            // Returned as an Expression rather than a delegate, so EF can translate it into SQL
            // inside Where or Any. A released employee without a release date is inactive, because
            // comparing null with today is false.
            return e => !e.Released || e.ReleasedDate >= today;
        }

        public override Task<SuccessResponse> EmployeeIsActive(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // Where narrows to the guid and Any then applies IsActive, so an unknown guid answers
            // false.
            return Success(db.Employees.Where(e => e.Guid == guid).Any(IsActive()));
        }

        /// <summary>
        /// The employee's days of a full or a half vacation day type up to the date, that day
        /// included.
        /// </summary>
        public override Task<IntResponse> GetNumberOfVacationDaysUntilDate(GuidAndTimestampRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.Guid);
            // An unset timestamp gives DateOnly.MinValue, so only days stored on that very date
            // could count.
            DateOnly until = ToDate(request.Timestamp);
            // Count runs in SQL and counts rows, so a half vacation day adds 1, the same as a full
            // one.
            return Task.FromResult(new IntResponse
            {
                Value = db.Days.Count(d => d.EmployeeId == employeeId && d.Date <= until &&
                    (d.DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY || d.DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF))
            });
        }

        /// <summary>
        /// The employee's balance now (see Balance) and vacation days. An unknown employee fails
        /// with NotFound.
        /// </summary>
        public override Task<BalanceSnapshot> GetBalanceSnapshot(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            // ?? throw ends the call with NotFound before Balance runs.
            TT.Employee employee = db.Employees.Find(ToGuid(request.Guid))
                ?? throw new RpcException(new Status(StatusCode.NotFound, $"No employee {request.Guid}"));
            // The snapshot time is the server's UTC now. VacDays is returned as stored, while the
            // work-time balance is computed fresh.
            return Task.FromResult(new BalanceSnapshot
            {
                EmployeeId = employee.Guid.ToString(),
                Date = Timestamp.FromDateTime(DateTime.UtcNow),
                WorkTimeBalance = Balance(db, employee),
                VacDays = employee.VacDays
            });
        }

        /// <summary>
        /// Stores the employee and sets its groups to those listed; a group that is not stored
        /// fails the write.
        /// </summary>
        public override Task<SuccessResponse> WriteEmployee(EmployeeRequest request, ServerCallContext context)
        {
            // A request without an employee answers false before any context is opened.
            Employee message = request.Employee;
            if (message == null)
            {
                return Success(false);
            }
            using TT.timetrackingContext db = new TT.timetrackingContext();
            List<TT.EmployeeGroup> groups = new List<TT.EmployeeGroup>();
            // Every listed group must already be stored. The first unknown one returns false
            // before any field is touched, so nothing is saved.
            foreach (string groupId in message.ListOfEmployeeGroupId)
            {
                TT.EmployeeGroup group = db.EmployeeGroups.Find(ToGuid(groupId));
                if (group == null)
                {
                    return Success(false);
                }
                groups.Add(group);
            }
            System.Guid guid = ToGuid(message.Guid);
            // Include loads the current groups so they can be compared with the listed ones. Both
            // lookups share this context, so a group that appears in both is a single instance.
            TT.Employee employee = db.Employees.Include(e => e.Groups).FirstOrDefault(e => e.Guid == guid);
            if (employee == null)
            {
                employee = new TT.Employee { Guid = guid };
                db.Employees.Add(employee);
            }
            employee.StampCardNumber = message.StampCardNumber;
            employee.Telephone = message.Telephone;
            employee.IsTrainee = message.IsTrainee;
            // Empty ids in the message store Guid.Empty for the work-time model and the user
            // reference.
            employee.WorkTimeModelId = ToGuid(message.WorkTimeModelId);
            employee.VacDays = message.VacDays;
            employee.VacDaysPerYear = message.VacDaysPerYear;
            employee.TimeFromTerminal = message.TimeFromTerminal;
            employee.WorkTimeBalance = message.WorkTimeBalance;
            employee.PritevikUserId = ToGuid(message.PritevikUserId);
            // An unset hiring date stores DateOnly.MinValue. The optional dates below store null
            // instead when unset.
            employee.HiringDate = ToDate(message.HiringDate);
            employee.ReleasedDate = message.ReleasedDate == null ? null : ToDate(message.ReleasedDate);
            employee.BirthDate = message.BirthDate == null ? null : ToDate(message.BirthDate);
            employee.HiredAs = message.HiredAs;
            employee.SalaryType = message.SalaryType;
            employee.Released = message.IsReleased;
            employee.RemainingVacationPerYear = message.RemainingVacPerYear;
            employee.VacationExpiryDate = message.VacationExpiryDate == null ? null : ToDate(message.VacationExpiryDate);
            // ToList copies each difference first, because Remove and Add change Groups while it
            // would still be enumerated. Groups no longer listed are dropped and newly listed ones
            // added. A group listed twice is added once, because Except yields distinct items.
            foreach (TT.EmployeeGroup group in employee.Groups.Except(groups).ToList())
            {
                employee.Groups.Remove(group);
            }
            foreach (TT.EmployeeGroup group in groups.Except(employee.Groups).ToList())
            {
                employee.Groups.Add(group);
            }
            // A single SaveChanges writes the employee row and the membership changes together.
            db.SaveChanges();
            return Success(true);
        }

        /// <summary>
        /// Deletes the employee and its joins to groups. Its days and stamps stay (amos dbcleanup
        /// removes them).
        /// </summary>
        public override Task<SuccessResponse> DeleteEmployee(EmployeeRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            // request.Employee?.Guid gives null when no employee is sent, and ToGuid turns that
            // into Guid.Empty.
            System.Guid guid = ToGuid(request.Employee?.Guid);
            // Include brings the memberships into the context, so Remove also marks them for
            // deletion.
            TT.Employee employee = db.Employees.Include(e => e.Groups).FirstOrDefault(e => e.Guid == guid);
            if (employee == null)
            {
                return Success(false);
            }
            db.Employees.Remove(employee);
            db.SaveChanges();
            return Success(true);
        }

        #endregion

        #region Days

        public override Task<GetDayResponse> GetDayByGuid(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.Day day = db.Days.Find(ToGuid(request.Guid));
            // Find uses the primary key only. ToMessage sends the date as midnight UTC and leaves
            // unset any planned time that is null.
            return Task.FromResult(new GetDayResponse { Day = day == null ? null : ToMessage(day) });
        }

        /// <summary>
        /// The employee's day on the UTC calendar date of the timestamp.
        /// </summary>
        public override Task<GetDayResponse> GetDayByEmployeeAndDate(GuidAndTimestampRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.Guid);
            DateOnly date = ToDate(request.Timestamp);
            // The comparison is DateOnly against DateOnly in SQL. Which day matches is decided by
            // the request's UTC date, not by any time zone.
            TT.Day day = db.Days.FirstOrDefault(d => d.EmployeeId == employeeId && d.Date == date);
            return Task.FromResult(new GetDayResponse { Day = day == null ? null : ToMessage(day) });
        }

        public override Task<GetDaysResponse> GetDaysByYear(YearRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            (DateOnly from, DateOnly to) = YearRange(request.Year);
            // YearRange is half-open, so this covers January 1 through December 31. Days sorts the
            // result by date.
            return Task.FromResult(Days(db.Days.Where(d => d.Date >= from && d.Date < to)));
        }

        public override Task<GetDaysResponse> GetDaysByEmployee(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.Guid);
            // All of the employee's days, of every type, sorted by date.
            return Task.FromResult(Days(db.Days.Where(d => d.EmployeeId == employeeId)));
        }

        public override Task<GetDaysResponse> GetDaysByEmployeeAndYear(EmployeeAndYearRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            (DateOnly from, DateOnly to) = YearRange(request.Year);
            return Task.FromResult(Days(db.Days.Where(d => d.EmployeeId == employeeId && d.Date >= from && d.Date < to)));
        }

        /// <summary>
        /// Whether the employee has a day that is not older than two years (ClientDay.OlderThan2Years).
        /// </summary>
        public override Task<SuccessResponse> HasDaysInLast2Years(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.Guid);
            // Both the clock and the two-year shift use the server's local date. A day on exactly
            // that date still counts.
            DateOnly twoYearsAgo = DateOnly.FromDateTime(DateTime.Now.AddYears(-2));
            return Success(db.Days.Any(d => d.EmployeeId == employeeId && d.Date >= twoYearsAgo));
        }

        /// <summary>
        /// Stores the day of a stored employee.
        /// </summary>
        public override Task<SuccessResponse> WriteDay(Day request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            // Only the employee is checked. The day type and work-time model ids are stored as
            // given, Guid.Empty when empty.
            if (db.Employees.Find(employeeId) == null)
            {
                return Success(false);
            }
            TT.Day day = Stored(db.Days, ToGuid(request.Guid), guid => new TT.Day { Guid = guid });
            day.EmployeeId = employeeId;
            day.DayTypeId = ToGuid(request.DayTypeId);
            day.WorkTimeModelId = ToGuid(request.WorkTimeModelId);
            day.Active = request.Active;
            day.PlannedWorkBegin = request.PlannedWorkBegin?.ToDateTime();
            day.PlannedWorkEnd = request.PlannedWorkEnd?.ToDateTime();
            // An unset Date stores DateOnly.MinValue, so such a day lies outside every YearRange.
            day.Date = ToDate(request.Date);
            // The flag is copied from the client. Balance skips days where it is set, treating
            // their balance as already part of the employee's stored WorkTimeBalance.
            day.WorkTimeBalanceCalced = request.WorkTimeBalanceCalced;
            db.SaveChanges();
            return Success(true);
        }

        /// <summary>
        /// Deletes the day with its stamps and its joins to assignments.
        /// </summary>
        public override Task<SuccessResponse> DeleteDay(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // The day's stamps and assignment joins are deleted first, each as its own immediate
            // statement, and the day row only afterwards.
            db.Stamps.Where(s => s.DayId == guid).ExecuteDelete();
            db.JoinAssignmentDays.Where(j => j.DayId == guid).ExecuteDelete();
            return Success(db.Days.Where(d => d.Guid == guid).ExecuteDelete() > 0);
        }

        #endregion

        #region Stamps

        public override Task<GetStampResponse> GetStamp(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.Stamp stamp = db.Stamps.Find(ToGuid(request.Guid));
            return Task.FromResult(new GetStampResponse { Stamp = stamp == null ? null : ToMessage(stamp) });
        }

        public override Task<GetStampsResponse> GetAllStamps(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            // Every stamp in the table, sorted by stamp time.
            return Task.FromResult(Stamps(db.Stamps));
        }

        public override Task<GetStampsResponse> GetStampsByDay(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid dayId = ToGuid(request.Guid);
            return Task.FromResult(Stamps(db.Stamps.Where(s => s.DayId == dayId)));
        }

        /// <summary>
        /// The stamps of the days in the year.
        /// </summary>
        public override Task<GetStampsResponse> GetStampsByYear(YearRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            (DateOnly from, DateOnly to) = YearRange(request.Year);
            // The year here is the year of the stamp's day, not of its stamp time: Any over Days
            // becomes an EXISTS subquery on the day's date.
            return Task.FromResult(Stamps(db.Stamps.Where(s => db.Days.Any(d => d.Guid == s.DayId && d.Date >= from && d.Date < to))));
        }

        public override Task<GetStampsResponse> GetStampsByEmployee(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.Guid);
            // The match is on the stamp's own EmployeeId, whatever its day says.
            return Task.FromResult(Stamps(db.Stamps.Where(s => s.EmployeeId == employeeId)));
        }

        public override Task<GetStampsResponse> GetStampsByEmployeeAndYear(EmployeeAndYearRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            (DateOnly from, DateOnly to) = YearRange(request.Year);
            // This combines the EmployeeId filter with the same day-year subquery as
            // GetStampsByYear.
            return Task.FromResult(Stamps(db.Stamps.Where(s => s.EmployeeId == employeeId && db.Days.Any(d => d.Guid == s.DayId && d.Date >= from && d.Date < to))));
        }

        public override Task<GetStampsResponse> GetStampsByTimeClock(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid clockId = ToGuid(request.Guid);
            // Stamps keep their clock id even after the clock is deleted, so this still finds
            // them.
            return Task.FromResult(Stamps(db.Stamps.Where(s => s.TimeClockId == clockId)));
        }

        /// <summary>
        /// Stores the stamp of a stored employee on a stored day; a stamp with an assignment joins
        /// the assignment to the day.
        /// </summary>
        public override Task<SuccessResponse> WriteStamp(Stamp request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            System.Guid dayId = ToGuid(request.DayId);
            // A stamp needs a time, a stored employee and a stored day; otherwise false is
            // answered and nothing is written.
            if (request.StampTime == null || db.Employees.Find(employeeId) == null || db.Days.Find(dayId) == null)
            {
                return Success(false);
            }
            TT.Stamp stamp = Stored(db.Stamps, ToGuid(request.Guid), guid => new TT.Stamp { Guid = guid });
            stamp.DayId = dayId;
            stamp.AssignmentId = ToGuid(request.AssignmentId);
            stamp.TimeClockId = ToGuid(request.TimeClockId);
            stamp.EmployeeId = employeeId;
            // Timestamp.ToDateTime gives UTC, so the stored stamp time is the UTC instant.
            stamp.StampTime = request.StampTime.ToDateTime();
            stamp.Status = request.Status;
            // Find looks up the join by the pair (assignment, day), in the tracker first and then
            // in the database, so the join is added only once. An empty assignment makes no join.
            if (stamp.AssignmentId != System.Guid.Empty && db.JoinAssignmentDays.Find(stamp.AssignmentId, dayId) == null)
            {
                db.JoinAssignmentDays.Add(new TT.JoinAssignmentDay { AssignmentId = stamp.AssignmentId, DayId = dayId });
            }
            db.SaveChanges();
            return Success(true);
        }

        /// <summary>
        /// A stamp from a tablet; answers the status stored, or -1 (NONE) when refused.
        /// </summary>
        public override Task<IntResponse> WriteStampFromTablet(Stamp request, ServerCallContext context)
        {
            // Only the status of TabletStamp's answer is passed on; the balance it computed is
            // dropped.
            return Task.FromResult(new IntResponse { Value = TabletStamp(request).Status });
        }

        /// <summary>
        /// A stamp from a tablet; answers the status stored (-1 when refused) and the employee's
        /// balance after it.
        /// </summary>
        public override Task<TabletStampResponse> WriteStampFromTabletWithBalance(Stamp request, ServerCallContext context)
        {
            return Task.FromResult(TabletStamp(request));
        }

        public override Task<SuccessResponse> DeleteStamp(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            return Success(db.Stamps.Where(s => s.Guid == guid).ExecuteDelete() > 0);
        }

        #endregion

        #region Rules

        /// <summary>
        /// Stores a tablet's stamp as ClientStamp inserts one: the employee's day is the date of
        /// the stamp in the time clock's zone (else the system's), the stamp is checked against
        /// that day as ClientStamp.CheckStatus does, and a missing day is made as a workday with
        /// the employee's work-time model.
        /// </summary>
        private static TabletStampResponse TabletStamp(Stamp request)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.Employee employee = db.Employees.Find(ToGuid(request.EmployeeId));
            // An unknown employee or a stamp without a time is refused with NONE and a balance of
            // 0, before anything is read or written.
            if (employee == null || request.StampTime == null)
            {
                return new TabletStampResponse { Status = STAMP_NONE };
            }
            DateTime time = request.StampTime.ToDateTime();
            TT.TimeClock clock = db.TimeClocks.Find(ToGuid(request.TimeClockId));
            // The zone is in whole hours: the clock's own, else the first settings row's. With an
            // unknown clock id and no settings row, FirstOrDefault gives 0.
            int hours = clock?.UtcTimezone ?? db.SystemSettings.Select(s => s.SystemUtcTimezone).FirstOrDefault();
            // The UTC time shifted by the zone picks the local date. For example, 22:30 UTC at +2
            // is 00:30, so the stamp belongs to the next day.
            DateOnly date = DateOnly.FromDateTime(time.AddHours(hours));
            TT.Day day = db.Days.FirstOrDefault(d => d.EmployeeId == employee.Guid && d.Date == date);
            // Without a day there are no stamps yet; otherwise the day's stamps are loaded for the
            // checks below.
            List<TT.Stamp> stamps = day == null ? new List<TT.Stamp>() : db.Stamps.Where(s => s.DayId == day.Guid).OrderBy(s => s.StampTime).ToList();
            // Has is false on any day that is neither a workday nor a half vacation day, so on
            // such days every earlier stamp is ignored.
            bool Has(int status) => IsWorkDay(day) && stamps.Any(s => s.Status == status);
            int wanted = request.Status;
            // With no day, a status numbered above ARRIVES is refused, so only ARRIVES or a lower
            // number can open a day. With a day, && binds before ||. An ARRIVES, LEAVES,
            // BREAK_BEGIN or BREAK_END already present is refused. LEAVES needs an ARRIVES, and
            // BREAK_END needs a BREAK_BEGIN. Absence statuses always pass. On a day that is not a
            // workday, LEAVES and BREAK_END are refused while ARRIVES and BREAK_BEGIN pass every
            // time.
            bool refused = day == null
                ? wanted > STAMP_ARRIVES
                : (wanted is STAMP_ARRIVES or STAMP_LEAVES or STAMP_BREAK_BEGIN or STAMP_BREAK_END) && Has(wanted)
                    || wanted == STAMP_LEAVES && !Has(STAMP_ARRIVES)
                    || wanted == STAMP_BREAK_END && !Has(STAMP_BREAK_BEGIN);
            if (!refused)
            {
                if (day == null)
                {
                    // A missing day is created as a workday with the employee's current work-time
                    // model, keyed by a fresh guid.
                    day = new TT.Day
                    {
                        Guid = System.Guid.NewGuid(),
                        EmployeeId = employee.Guid,
                        DayTypeId = Constants.GUID_DAY_TYPE_WORKDAY,
                        WorkTimeModelId = employee.WorkTimeModelId,
                        Active = true,
                        Date = date
                    };
                    db.Days.Add(day);
                }
                // An empty request guid is replaced by a new one. The stamp is always added, never
                // updated, unlike in WriteStamp.
                System.Guid guid = ToGuid(request.Guid);
                db.Stamps.Add(new TT.Stamp
                {
                    Guid = guid == System.Guid.Empty ? System.Guid.NewGuid() : guid,
                    DayId = day.Guid,
                    AssignmentId = ToGuid(request.AssignmentId),
                    TimeClockId = ToGuid(request.TimeClockId),
                    EmployeeId = employee.Guid,
                    StampTime = time,
                    Status = wanted
                });
                // One SaveChanges inserts the new day, if one was made, together with the stamp.
                db.SaveChanges();
            }
            // Balance runs even when the stamp is refused. It uses the same context after the
            // save, so a stored stamp is already included.
            return new TabletStampResponse { Status = refused ? STAMP_NONE : wanted, WorkTimeBalance = Balance(db, employee) };
        }

        /// <summary>
        /// The employee's balance in minutes: its stored WorkTimeBalance plus the balances of its
        /// days not yet counted into it (WorkTimeBalanceCalced false).
        /// </summary>
        private static int Balance(TT.timetrackingContext db, TT.Employee employee)
        {
            // Only days not yet folded in are counted. An employee with no such days gets the
            // stored WorkTimeBalance back unchanged.
            List<TT.Day> days = db.Days.Where(d => d.EmployeeId == employee.Guid && !d.WorkTimeBalanceCalced).ToList();
            List<System.Guid> dayIds = days.Select(d => d.Guid).ToList();
            // dayIds.Contains becomes an IN list in SQL. Stamps are sorted by time before
            // grouping, because DayBalance relies on that order for its first-of-status picks and
            // its absence pairing. The lookup gives a day without stamps an empty sequence.
            ILookup<System.Guid, TT.Stamp> stamps = db.Stamps.Where(s => dayIds.Contains(s.DayId)).OrderBy(s => s.StampTime).ToLookup(s => s.DayId);
            // All models are loaded once. A day whose model id is not among them gets null, and so
            // a zero balance.
            Dictionary<System.Guid, TT.WorkTimeModel> models = db.WorkTimeModels.ToDictionary(m => m.Guid);
            TimeSpan balance = TimeSpan.Zero;
            foreach (TT.Day day in days)
            {
                balance += DayBalance(day, stamps[day.Guid].ToList(), models.GetValueOrDefault(day.WorkTimeModelId));
            }
            // The int cast cuts TotalMinutes toward zero, so −20.5 minutes adds −20 and 90.9 adds
            // 90.
            return employee.WorkTimeBalance + (int)balance.TotalMinutes;
        }

        /// <summary>
        /// ClientDay.WorkTimeBalance: on a workday or half vacation day with stamp in and out (the
        /// first of each), the work time is out − in (whole minutes) − break − absence, and the
        /// balance is the work time less the model's target (for a half vacation day target/2 −
        /// break time). The break is the model's minimum, or the stamped break where longer.
        /// Absences pair each begin with the following end. No work time, or no model, is no
        /// balance.
        /// </summary>
        private static TimeSpan DayBalance(TT.Day day, List<TT.Stamp> stamps, TT.WorkTimeModel model)
        {
            // Takes the first stamp of each status in list order, which Balance makes time order.
            // Later stamps of the same status are ignored.
            TT.Stamp First(int status) => stamps.FirstOrDefault(s => s.Status == status);
            TT.Stamp stampIn = First(STAMP_ARRIVES), stampOut = First(STAMP_LEAVES), breakBegin = First(STAMP_BREAK_BEGIN), breakEnd = First(STAMP_BREAK_END);
            // Any day that is neither a workday nor a half vacation day, or that lacks a model, an
            // ARRIVES or a LEAVES stamp, contributes nothing.
            if (!IsWorkDay(day) || model == null || stampIn == null || stampOut == null)
            {
                return TimeSpan.Zero;
            }
            TimeSpan breakTime = TimeSpan.FromMinutes(model.BreakTime);
            // With a model break of 30, a stamped break from 12:00 to 12:45 counts as 45; a
            // stamped 20 leaves the break at 30. The stamped break counts only if both stamps
            // exist.
            if (breakBegin != null && breakEnd != null && breakEnd.StampTime - breakBegin.StampTime > breakTime)
            {
                breakTime = WholeSeconds(breakEnd.StampTime - breakBegin.StampTime);
            }
            List<(DateTime Begin, DateTime? End)> absences = new List<(DateTime Begin, DateTime? End)>();
            foreach (TT.Stamp stamp in stamps)
            {
                if (stamp.Status == STAMP_ABSENCE_BEGIN)
                {
                    // Each begin opens an absence, and an end closes the latest one, replacing its
                    // end if it already had one. An end before any begin is skipped, and a begin
                    // that is never closed is left out of the sum.
                    absences.Add((stamp.StampTime, null));
                }
                else if (stamp.Status == STAMP_ABSENCE_END && absences.Count > 0)
                {
                    absences[^1] = (absences[^1].Begin, stamp.StampTime);
                }
            }
            TimeSpan absence = WholeSeconds(new TimeSpan(absences.Where(a => a.End != null).Sum(a => (a.End.Value - a.Begin).Ticks)));
            // In at 08:00:40 and out at 16:45:50 become 08:00 and 16:45, which is 525 min. Less a
            // 45 min break and a 20 min absence, that leaves 460 min. On a workday with a target
            // of 480, the balance is −20 min.
            TimeSpan workTime = WholeSeconds(WholeMinute(stampOut.StampTime) - WholeMinute(stampIn.StampTime) - breakTime - absence);
            // Work time of exactly zero returns zero instead of the negative target. A negative
            // work time passes on and yields work time minus target.
            if (workTime == TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }
            // The division is integer: a half vacation day with a target of 475 and a break of 30
            // gets 237 − 30 = 207 minutes as its target.
            int target = day.DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF ? model.WorkTimeTarget / 2 - model.BreakTime : model.WorkTimeTarget;
            return workTime - TimeSpan.FromMinutes(target);
        }

        /// <summary>
        /// ClientDay.IsWorkDay: a workday or a half vacation day.
        /// </summary>
        private static bool IsWorkDay(TT.Day day)
        {
            // null counts as no workday, so TabletStamp can pass a day that does not exist yet.
            return day != null && (day.DayTypeId == Constants.GUID_DAY_TYPE_WORKDAY || day.DayTypeId == Constants.GUID_DAY_TYPE_VACATIONDAY_HALF);
        }

        private static DateTime WholeMinute(DateTime time)
        {
            // Drops seconds and smaller units and keeps Kind, so 16:45:50 becomes 16:45:00.
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMinute, time.Kind);
        }

        private static TimeSpan WholeSeconds(TimeSpan span)
        {
            // % keeps the sign, so this cuts toward zero: −90.5 s becomes −90 s.
            return new TimeSpan(span.Ticks - span.Ticks % TimeSpan.TicksPerSecond);
        }

        #endregion

        #region Messages

        private static (DateOnly From, DateOnly To) YearRange(int year)
        {
            // Callers compare with >= From and < To, so every day of the year falls in exactly
            // once. A year outside 1 to 9998 throws from the DateOnly constructor.
            return (new DateOnly(year, 1, 1), new DateOnly(year + 1, 1, 1));
        }

        private static Day ToMessage(TT.Day day)
        {
            // The date goes out as midnight UTC of the stored date, and the planned times are left
            // unset when null.
            return new Day
            {
                Guid = day.Guid.ToString(),
                EmployeeId = day.EmployeeId.ToString(),
                DayTypeId = day.DayTypeId.ToString(),
                WorkTimeModelId = day.WorkTimeModelId.ToString(),
                Active = day.Active,
                PlannedWorkBegin = ToTimestamp(day.PlannedWorkBegin),
                PlannedWorkEnd = ToTimestamp(day.PlannedWorkEnd),
                Date = ToTimestamp(day.Date),
                WorkTimeBalanceCalced = day.WorkTimeBalanceCalced
            };
        }

        private static Stamp ToMessage(TT.Stamp stamp)
        {
            // StampTime is declared UTC on the way out, matching the UTC instant WriteStamp
            // stores.
            return new Stamp
            {
                Guid = stamp.Guid.ToString(),
                DayId = stamp.DayId.ToString(),
                AssignmentId = stamp.AssignmentId.ToString(),
                TimeClockId = stamp.TimeClockId.ToString(),
                EmployeeId = stamp.EmployeeId.ToString(),
                StampTime = ToTimestamp(stamp.StampTime),
                Status = stamp.Status
            };
        }

        private static GetDaysResponse Days(IQueryable<TT.Day> days)
        {
            GetDaysResponse response = new GetDaysResponse();
            // Sorted by date in SQL and converted in memory. The method group ToMessage resolves
            // to the Day overload from the element type.
            response.Days.AddRange(days.OrderBy(d => d.Date).AsEnumerable().Select(ToMessage));
            return response;
        }

        /// <summary>
        /// The stamps in time order, the order ClientDay takes the first stamp of a status in.
        /// </summary>
        private static GetStampsResponse Stamps(IQueryable<TT.Stamp> stamps)
        {
            GetStampsResponse response = new GetStampsResponse();
            // Sorting happens in SQL before AsEnumerable, so clients receive each status's first
            // stamp ahead of its later ones.
            response.Stamps.AddRange(stamps.OrderBy(s => s.StampTime).AsEnumerable().Select(ToMessage));
            return response;
        }

        #endregion
    }
}

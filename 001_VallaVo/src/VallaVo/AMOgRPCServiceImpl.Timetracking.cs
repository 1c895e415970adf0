/*
 * Serves the time-tracking base tables over gRPC. Every call opens its own timetrackingContext,
 * does its work and disposes it before the task is returned, so calls share no state but the
 * database. Reads build the messages in memory, turning null strings into "" and dates into UTC
 * timestamps. Writes parse the message guid with ToGuid, fetch or create the row with Stored, copy
 * every field and call SaveChanges. Deletes run as set-based statements in the database, removing
 * join rows before the row they join, and answer whether a row went. Every method finishes
 * synchronously and returns a completed task.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.EntityFrameworkCore;
using TT = PRITEVIKTimetracking.Classes;

namespace VallaVo
{
    /// <summary>
    /// Time tracking: the base data (assignments, day types, custom holidays, employee groups,
    /// users, system settings, time clocks, work-time models) in the time-tracking tables. Each
    /// call works on a context of its own. A write is an upsert by Guid; a delete answers whether
    /// there was something to delete.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Assignments

        public override Task<GetAllAssignmentsResponse> GetAllAssignments(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllAssignmentsResponse response = new GetAllAssignmentsResponse();
            // AsEnumerable ends the SQL after the ordering, so the protobuf messages are built in
            // memory. There, ?? "" keeps a null column away from a string setter, which would
            // throw ArgumentNullException.
            response.Assignments.AddRange(db.Assignments.OrderBy(a => a.NameDe).AsEnumerable().Select(a => new Assignment
            {
                Guid = a.Guid.ToString(),
                NameDe = a.NameDe ?? "",
                NameEn = a.NameEn ?? "",
                Active = a.Active
            }));
            // The work is already done when this returns; Task.FromResult only wraps the finished
            // response to fit the asynchronous gRPC signature.
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteAssignment(Assignment request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            // This is an upsert. Stored returns the tracked row for the guid, or a new tracked
            // one, so SaveChanges issues either an UPDATE or an INSERT. Every field is
            // overwritten, so a field left unset in the message stores its protobuf default ("" or
            // false).
            TT.Assignment assignment = Stored(db.Assignments, ToGuid(request.Guid), guid => new TT.Assignment { Guid = guid });
            assignment.NameDe = request.NameDe;
            assignment.NameEn = request.NameEn;
            assignment.Active = request.Active;
            db.SaveChanges();
            // True is answered whenever the save returns. A failing save surfaces as an exception,
            // not as false.
            return Success(true);
        }

        /// <summary>
        /// Deletes the assignment and its joins to days.
        /// </summary>
        public override Task<SuccessResponse> DeleteAssignment(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // ExecuteDelete sends a DELETE at once, bypassing the change tracker and SaveChanges.
            // The join rows go first, so none is left referring to the assignment. An unknown
            // assignment guid still removes any joins that carry it.
            db.JoinAssignmentDays.Where(j => j.AssignmentId == guid).ExecuteDelete();
            // ExecuteDelete returns the number of rows deleted, so an unknown guid deletes 0 and
            // answers false.
            return Success(db.Assignments.Where(a => a.Guid == guid).ExecuteDelete() > 0);
        }

        public override Task<GetAllJoinAssignmentDayResponse> GetAllJoinAssignmentDay(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllJoinAssignmentDayResponse response = new GetAllJoinAssignmentDayResponse();
            // No ordering is applied, so the pairs come in whatever order the database returns
            // them.
            response.JoinAssignmentDays.AddRange(db.JoinAssignmentDays.AsEnumerable().Select(j => new JoinAssignmentDay
            {
                AssignmentId = j.AssignmentId.ToString(),
                DayId = j.DayId.ToString()
            }));
            return Task.FromResult(response);
        }

        #endregion

        #region Day types

        public override Task<GetAllDayTypesResponse> GetAllDayTypes(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllDayTypesResponse response = new GetAllDayTypesResponse();
            // Sorted by the stored OrderBy column. WriteDayType stores that value as sent and
            // never renumbers other types.
            response.DayTypes.AddRange(db.DayTypes.OrderBy(t => t.OrderBy).AsEnumerable().Select(t => new DayType
            {
                Guid = t.Guid.ToString(),
                NameDe = t.NameDe ?? "",
                NameEn = t.NameEn ?? "",
                DescriptionDe = t.DescriptionDe ?? "",
                DescriptionEn = t.DescriptionEn ?? "",
                OrderBy = t.OrderBy,
                ShortcutDe = t.ShortcutDe ?? "",
                ShortcutEn = t.ShortcutEn ?? ""
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteDayType(DayType request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.DayType dayType = Stored(db.DayTypes, ToGuid(request.Guid), guid => new TT.DayType { Guid = guid });
            dayType.NameDe = request.NameDe;
            dayType.NameEn = request.NameEn;
            dayType.DescriptionDe = request.DescriptionDe;
            dayType.DescriptionEn = request.DescriptionEn;
            dayType.OrderBy = request.OrderBy;
            dayType.ShortcutDe = request.ShortcutDe;
            dayType.ShortcutEn = request.ShortcutEn;
            db.SaveChanges();
            return Success(true);
        }

        #endregion

        #region Custom holidays

        public override Task<GetAllCustomHolidaysResponse> GetAllCustomHolidays(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllCustomHolidaysResponse response = new GetAllCustomHolidaysResponse();
            // Holidays come sorted by date. Each DateOnly goes out as midnight UTC of that date.
            response.CustomHolidays.AddRange(db.CustomHolidays.OrderBy(h => h.Date).AsEnumerable().Select(h => new CustomHoliday
            {
                Guid = h.Guid.ToString(),
                NameDe = h.NameDe ?? "",
                NameEn = h.NameEn ?? "",
                Date = ToTimestamp(h.Date)
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteCustomHoliday(CustomHoliday request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.CustomHoliday holiday = Stored(db.CustomHolidays, ToGuid(request.Guid), guid => new TT.CustomHoliday { Guid = guid });
            holiday.NameDe = request.NameDe;
            holiday.NameEn = request.NameEn;
            // ToDate keeps the UTC calendar date of the timestamp. An unset Date stores
            // DateOnly.MinValue instead of failing.
            holiday.Date = ToDate(request.Date);
            db.SaveChanges();
            return Success(true);
        }

        public override Task<SuccessResponse> DeleteCustomHoliday(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // Holidays have no joins to clear, so this single delete is the whole operation.
            return Success(db.CustomHolidays.Where(h => h.Guid == guid).ExecuteDelete() > 0);
        }

        #endregion

        #region Employee groups

        public override Task<GetAllEmployeeGroupsResponse> GetAllEmployeeGroups(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllEmployeeGroupsResponse response = new GetAllEmployeeGroupsResponse();
            response.EmployeeGroups.AddRange(db.EmployeeGroups.OrderBy(g => g.Name).AsEnumerable().Select(g => new EmployeeGroup
            {
                Guid = g.Guid.ToString(),
                Name = g.Name ?? ""
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteEmployeeGroup(EmployeeGroup request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.EmployeeGroup group = Stored(db.EmployeeGroups, ToGuid(request.Guid), guid => new TT.EmployeeGroup { Guid = guid });
            group.Name = request.Name;
            db.SaveChanges();
            return Success(true);
        }

        /// <summary>
        /// Deletes the group and its members' joins to it.
        /// </summary>
        public override Task<SuccessResponse> DeleteEmployeeGroup(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // ExecuteSql turns the interpolated guid into a DbParameter rather than splicing it
            // into the SQL text. The memberships are cleared before the group row is deleted, so
            // none refers to a removed group.
            db.Database.ExecuteSql($"DELETE FROM join_employee_group WHERE employee_group_id = {guid}");
            return Success(db.EmployeeGroups.Where(g => g.Guid == guid).ExecuteDelete() > 0);
        }

        /// <summary>
        /// Puts the employee into the group; both must be stored.
        /// </summary>
        public override Task<SuccessResponse> WriteJoinGroupEmployee(JoinEmployeeGroup request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            // Include loads the employee's current groups. Find below then resolves the group to
            // the same tracked instance if it is already among them, so Contains can see an
            // existing membership by reference.
            TT.Employee employee = db.Employees.Include(e => e.Groups).FirstOrDefault(e => e.Guid == employeeId);
            TT.EmployeeGroup group = db.EmployeeGroups.Find(ToGuid(request.EmployeeGroupId));
            // Both ends must already exist; a missing one answers false and nothing is written.
            if (employee == null || group == null)
            {
                return Success(false);
            }
            // If the pair is already joined, nothing is saved and the answer is still true, so
            // repeating the call does no harm.
            if (!employee.Groups.Contains(group))
            {
                employee.Groups.Add(group);
                db.SaveChanges();
            }
            return Success(true);
        }

        /// <summary>
        /// Takes the employee out of the group: the pair names the join.
        /// </summary>
        public override Task<SuccessResponse> DeleteJoinGroupEmployee(JoinEmployeeGroup request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid employeeId = ToGuid(request.EmployeeId);
            System.Guid groupId = ToGuid(request.EmployeeGroupId);
            // ExecuteSql returns the rows affected: 1 for a stored pair and 0 otherwise. So false
            // means the employee was not in the group.
            return Success(db.Database.ExecuteSql($"DELETE FROM join_employee_group WHERE employee_id = {employeeId} AND employee_group_id = {groupId}") > 0);
        }

        public override Task<GetAllJoinEmployeeGroupResponse> GetAllJoinEmployeeGroup(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllJoinEmployeeGroupResponse response = new GetAllJoinEmployeeGroupResponse();
            // SelectMany over the Groups navigation becomes a join in SQL, yielding one guid pair
            // per membership. The pairs are turned into strings only after AsEnumerable.
            response.JoinEmployeeGroups.AddRange(db.Employees.SelectMany(e => e.Groups.Select(g => new { EmployeeId = e.Guid, GroupId = g.Guid }))
                .AsEnumerable().Select(j => new JoinEmployeeGroup
                {
                    EmployeeId = j.EmployeeId.ToString(),
                    EmployeeGroupId = j.GroupId.ToString()
                }));
            return Task.FromResult(response);
        }

        #endregion

        #region Users

        /// <summary>
        /// The user of the guid; an unknown user gives an empty answer.
        /// </summary>
        public override Task<GetUserByGuidResponse> GetUserByGuid(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            TT.User user = db.Users.FirstOrDefault(u => u.Guid == guid);
            GetUserByGuidResponse response = new GetUserByGuidResponse();
            // For an unknown guid, every field stays at its protobuf default, so callers recognise
            // that case by an empty Guid string.
            if (user != null)
            {
                response.Guid = user.Guid.ToString();
                response.UserName = user.UserName ?? "";
                response.FirstName = user.FirstName ?? "";
                response.LastName = user.LastName ?? "";
            }
            return Task.FromResult(response);
        }

        /// <summary>
        /// Whether the user name and password are those of a stored admin. No session is made.
        /// </summary>
        public override Task<SuccessResponse> CheckAdminPasswordFromTablet(LoginRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            // Any becomes one EXISTS query. User name, admin flag and password must all match in
            // the same row; a matching user who is not an admin answers false.
            return Success(db.Users.Any(u => u.UserName == request.UserName && u.IsAdmin && u.Password == request.Password));
        }

        #endregion

        #region System settings

        public override Task<GetSystemSettingsResponse> GetSystemSettings(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetSystemSettingsResponse response = new GetSystemSettingsResponse();
            // Every settings row is returned, unordered. WriteSettings keys them by guid like any
            // other row.
            response.SystemSettings.AddRange(db.SystemSettings.AsEnumerable().Select(s => new SystemSettings
            {
                Guid = s.Guid.ToString(),
                SetBrueckentageAutomatically = s.SetBrueckentageAutomatically,
                BrueckentageAsCompanyVac = s.BrueckentageAsCompanyVac,
                CompanyVacAsUserVac = s.CompanyVacAsUserVac,
                SystemUtcTimezone = s.SystemUtcTimezone,
                HolidaysExpireAt = ToTimestamp(s.HolidaysExpireAt),
                ShowFiredEmployees = s.ShowFiredEmployees,
                DisableStampingInSoftware = s.DisableStampingInSoftware,
                UseQrCodeForStamping = s.UseQrCodeForStamping
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteSettings(SystemSettings request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.SystemSetting settings = Stored(db.SystemSettings, ToGuid(request.Guid), guid => new TT.SystemSetting { Guid = guid });
            settings.SetBrueckentageAutomatically = request.SetBrueckentageAutomatically;
            settings.BrueckentageAsCompanyVac = request.BrueckentageAsCompanyVac;
            settings.CompanyVacAsUserVac = request.CompanyVacAsUserVac;
            settings.SystemUtcTimezone = request.SystemUtcTimezone;
            // An unset timestamp gives null through ?.; a set one becomes a UTC DateTime, because
            // Timestamp.ToDateTime always returns UTC.
            settings.HolidaysExpireAt = request.HolidaysExpireAt?.ToDateTime();
            settings.ShowFiredEmployees = request.ShowFiredEmployees;
            settings.DisableStampingInSoftware = request.DisableStampingInSoftware;
            settings.UseQrCodeForStamping = request.UseQrCodeForStamping;
            db.SaveChanges();
            return Success(true);
        }

        #endregion

        #region Time clocks

        public override Task<GetAllTimeClocksResponse> GetAllTimeClocks(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllTimeClocksResponse response = new GetAllTimeClocksResponse();
            // Clocks come sorted by name. Port and UtcTimezone are copied as stored; IpAddress,
            // Name and AndroidId become "" when null.
            response.TimeClocks.AddRange(db.TimeClocks.OrderBy(c => c.Name).AsEnumerable().Select(c => new TimeClock
            {
                Guid = c.Guid.ToString(),
                TimeClockTypeId = c.TimeClockTypeId.ToString(),
                IpAddress = c.IpAddress ?? "",
                Port = c.Port,
                Active = c.Active,
                UtcTimezone = c.UtcTimezone,
                Name = c.Name ?? "",
                AndroidId = c.AndroidId ?? ""
            }));
            return Task.FromResult(response);
        }

        public override Task<GetAllTimeClockTypesResponse> GetAllTimeClockTypes(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllTimeClockTypesResponse response = new GetAllTimeClockTypesResponse();
            // Time clock types are only read here; this file has no call that writes or deletes
            // them.
            response.TimeClockTypes.AddRange(db.TimeClockTypes.OrderBy(t => t.Name).AsEnumerable().Select(t => new TimeClockType
            {
                Guid = t.Guid.ToString(),
                Name = t.Name ?? ""
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteTimeClock(TimeClock request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.TimeClock clock = Stored(db.TimeClocks, ToGuid(request.Guid), guid => new TT.TimeClock { Guid = guid });
            // An empty type id stores Guid.Empty. The id is not checked against the stored time
            // clock types.
            clock.TimeClockTypeId = ToGuid(request.TimeClockTypeId);
            clock.IpAddress = request.IpAddress;
            clock.Port = request.Port;
            clock.Active = request.Active;
            clock.UtcTimezone = request.UtcTimezone;
            clock.Name = request.Name;
            clock.AndroidId = request.AndroidId;
            db.SaveChanges();
            return Success(true);
        }

        public override Task<SuccessResponse> DeleteTimeClock(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // Stamps keep their TimeClockId after the clock is deleted, since only the clock row
            // goes.
            return Success(db.TimeClocks.Where(c => c.Guid == guid).ExecuteDelete() > 0);
        }

        #endregion

        #region Work-time models

        public override Task<GetAllWorkTimeModelsResponse> GetAllWorkTimeModels(Empty request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            GetAllWorkTimeModelsResponse response = new GetAllWorkTimeModelsResponse();
            response.WorkTimeModels.AddRange(db.WorkTimeModels.OrderBy(m => m.NameDe).AsEnumerable().Select(m => new WorkTimeModel
            {
                Guid = m.Guid.ToString(),
                NameDe = m.NameDe ?? "",
                NameEn = m.NameEn ?? "",
                WorkTimeTarget = m.WorkTimeTarget,
                BreakTime = m.BreakTime,
                OvertimeEligible = m.OvertimeEligible,
                MaxBalance = m.MaxBalance,
                CoreWorkTimeBegin = ToTimestamp(m.CoreWorkTimeBegin),
                CoreWorkTimeEnd = ToTimestamp(m.CoreWorkTimeEnd),
                Weekdays = m.Weekdays
            }));
            return Task.FromResult(response);
        }

        public override Task<SuccessResponse> WriteWorkTimeModel(WorkTimeModel request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            TT.WorkTimeModel model = Stored(db.WorkTimeModels, ToGuid(request.Guid), guid => new TT.WorkTimeModel { Guid = guid });
            model.NameDe = request.NameDe;
            model.NameEn = request.NameEn;
            model.WorkTimeTarget = request.WorkTimeTarget;
            model.BreakTime = request.BreakTime;
            model.OvertimeEligible = request.OvertimeEligible;
            model.MaxBalance = request.MaxBalance;
            // Core work times keep their full UTC DateTime, date part included. An unset timestamp
            // stores null.
            model.CoreWorkTimeBegin = request.CoreWorkTimeBegin?.ToDateTime();
            model.CoreWorkTimeEnd = request.CoreWorkTimeEnd?.ToDateTime();
            model.Weekdays = request.Weekdays;
            db.SaveChanges();
            return Success(true);
        }

        public override Task<SuccessResponse> DeleteWorkTimeModel(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // Only the model row is deleted. IsWTMUsed is the call that tells whether employees or
            // days still refer to the model.
            return Success(db.WorkTimeModels.Where(m => m.Guid == guid).ExecuteDelete() > 0);
        }

        /// <summary>
        /// A work-time model is in use while an employee or a day refers to it.
        /// </summary>
        public override Task<SuccessResponse> IsWTMUsed(GuidRequest request, ServerCallContext context)
        {
            using TT.timetrackingContext db = new TT.timetrackingContext();
            System.Guid guid = ToGuid(request.Guid);
            // Two EXISTS queries; || skips the day query when an employee already uses the model.
            return Success(db.Employees.Any(e => e.WorkTimeModelId == guid) || db.Days.Any(d => d.WorkTimeModelId == guid));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The stored record of the guid, or a new one added to the set.
        /// </summary>
        private static T Stored<T>(DbSet<T> set, System.Guid guid, Func<System.Guid, T> create) where T : class
        {
            // Find looks in the change tracker first and queries by primary key only if nothing is
            // tracked. So a row added earlier on the same context is found without a round trip.
            T entity = set.Find(guid);
            if (entity == null)
            {
                entity = create(guid);
                // Add only marks the new entity for insert; the row is written by the caller's
                // SaveChanges. An empty request id arrives here as Guid.Empty and is stored under
                // that key.
                set.Add(entity);
            }
            return entity;
        }

        /// <summary>
        /// An id of a message: "" is Guid.Empty, anything else that is no guid fails with
        /// InvalidArgument.
        /// </summary>
        private static System.Guid ToGuid(string value)
        {
            // null and "" both count as unset. Protobuf strings are never null, but DeleteEmployee
            // passes request.Employee?.Guid, which can be.
            if (string.IsNullOrEmpty(value))
            {
                return System.Guid.Empty;
            }
            if (!System.Guid.TryParse(value, out System.Guid guid))
            {
                // The RpcException reaches the client as status InvalidArgument with this detail,
                // and it ends the call before any database change.
                throw new RpcException(new Status(StatusCode.InvalidArgument, $"'{value}' is no id"));
            }
            return guid;
        }

        /// <summary>
        /// A date as the clients send it: midnight UTC of that date.
        /// </summary>
        private static Timestamp ToTimestamp(DateOnly date)
        {
            // TimeOnly.MinValue is 00:00, so a date D goes out as D 00:00:00 UTC, which is the
            // form ToDate reads back.
            return Timestamp.FromDateTime(date.ToDateTime(TimeOnly.MinValue, DateTimeKind.Utc));
        }

        private static Timestamp ToTimestamp(DateTime? time)
        {
            // Timestamp.FromDateTime throws unless Kind is Utc. SpecifyKind therefore declares the
            // stored value UTC without shifting its clock time. A null value stays null and leaves
            // the message field unset.
            return time == null ? null : Timestamp.FromDateTime(DateTime.SpecifyKind(time.Value, DateTimeKind.Utc));
        }

        /// <summary>
        /// The UTC calendar date of a timestamp; an unset one is DateOnly.MinValue.
        /// </summary>
        private static DateOnly ToDate(Timestamp timestamp)
        {
            // Timestamp.ToDateTime yields UTC, so a stamp at 23:30 UTC gives that day's date even
            // where local time is already the next day.
            return timestamp == null ? DateOnly.MinValue : DateOnly.FromDateTime(timestamp.ToDateTime());
        }

        private static Task<SuccessResponse> Success(bool success)
        {
            // Callers answer through this helper, so true or false is the whole result; failures
            // other than false arrive as exceptions.
            return Task.FromResult(new SuccessResponse { Success = success });
        }

        #endregion
    }
}

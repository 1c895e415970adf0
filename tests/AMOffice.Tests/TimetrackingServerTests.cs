/*
 * Drives the server's time-tracking RPCs through the generated gRPC client against a database of
 * their own. The database is recreated once per class, so the tests here share data, and each
 * creates its own employees under new guids. The helpers write an employee, a day or stamps and
 * assert that each write succeeded. Direct SQL through Db adds rows that the tests need beyond
 * those writes, such as users. The tests cover employees and groups, days with stamps and the
 * balance they produce, round trips of base data, refused writes that name unknown records, and
 * the rules for vacation counts, activity, model use and tablet logins.
 */
using System.Diagnostics;
using AMOfficeDBConnector;
using AMOfficeShared;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using VallaVo;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// The time-tracking RPCs of the started server, called with a real gRPC client, on a
    /// database made by amos dbcreate --force.
    /// </summary>
    public class TimetrackingServerTests : IClassFixture<TimetrackingServerTests.Server>
    {
        /// <summary>
        /// Fixed ids used throughout: the work-time model every helper employee gets, and the clock
        /// that tablet stamps name.
        /// </summary>
        const string DefaultModel = "cf514b37-2be6-4888-9cec-2830e31b8b15";
        const string DefaultClock = "9c40e076-ca25-474f-ac3a-768ee8d28269";
        readonly AMOgRPCService.AMOgRPCServiceClient _Client;
        readonly DatabaseConnector _Db;

        public class Server : IDisposable
        {
            /// <summary>
            /// Database name and port differ from those of the other test classes, so their servers
            /// can run side by side.
            /// </summary>
            const int Port = 50810;
            readonly Process _Process;
            readonly Channel _Channel;
            public readonly AMOgRPCService.AMOgRPCServiceClient Client;
            public readonly DatabaseConnector Db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_i8" };

            public Server()
            {
                string config = Programs.Config(("DBName", "amoffice_i8"), ("ServerDirectory", "/nonexistent/amoffice"), ("Port", Port.ToString()));
                Programs.AmosWithConfig(config, "dbcreate", "--force");
                _Process = Programs.StartServer(config, Port, out _Channel);
                Client = new AMOgRPCService.AMOgRPCServiceClient(_Channel);
            }

            public void Dispose()
            {
                _Channel.ShutdownAsync().Wait();
                _Process.Kill();
                _Process.WaitForExit();
            }
        }

        public TimetrackingServerTests(Server server)
        {
            _Client = server.Client;
            _Db = server.Db;
        }

        static string NewId() => System.Guid.NewGuid().ToString();

        static Timestamp At(int year, int month, int day, int hour = 0, int minute = 0)
        {
            // Timestamp.FromDateTime accepts only UTC DateTimes, and building in UTC also keeps
            // the hours in the balance examples exact.
            return Timestamp.FromDateTime(new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Utc));
        }

        static GuidRequest Id(string guid) => new GuidRequest { Guid = guid };

        string WriteEmployee(Action<Employee> set = null)
        {
            // Every employee gets the default model and a hiring date; set runs before the write,
            // so callers can change any field, these included.
            Employee employee = new Employee { Guid = NewId(), WorkTimeModelId = DefaultModel, HiringDate = At(2024, 3, 1) };
            set?.Invoke(employee);
            Assert.True(_Client.WriteEmployee(new EmployeeRequest { Employee = employee }).Success);
            return employee.Guid;
        }

        string WriteDay(string employee, Timestamp date, System.Guid dayType, string model = DefaultModel)
        {
            Day day = new Day { Guid = NewId(), EmployeeId = employee, DayTypeId = dayType.ToString(), WorkTimeModelId = model, Date = date };
            Assert.True(_Client.WriteDay(day).Success);
            return day.Guid;
        }

        void WriteStamps(string employee, string day, params (int Status, Timestamp Time)[] stamps)
        {
            foreach (var (status, time) in stamps)
            {
                Assert.True(_Client.WriteStamp(new Stamp { Guid = NewId(), DayId = day, EmployeeId = employee, Status = status, StampTime = time }).Success);
            }
        }

        [Fact]
        public void EmployeeWithGroupsByUserAndModel()
        {
            string user = NewId();
            _Db.Exec("INSERT INTO amo_user (guid, user_name, first_name, last_name) VALUES (@g, @u, 'Anna', 'Berg')", System.Guid.Parse(user), "aberg");
            string workshop = NewId(), office = NewId();
            Assert.True(_Client.WriteEmployeeGroup(new EmployeeGroup { Guid = workshop, Name = "Werkstatt" }).Success);
            Assert.True(_Client.WriteEmployeeGroup(new EmployeeGroup { Guid = office, Name = "Büro" }).Success);
            string anna = WriteEmployee(e =>
            {
                e.PritevikUserId = user;
                e.StampCardNumber = "4711";
                e.ReleasedDate = At(2030, 6, 30);
                e.VacDays = 25;
                e.ListOfEmployeeGroupId.Add(workshop);
                e.ListOfEmployeeGroupId.Add(office);
            });

            Employee read = _Client.GetEmployee(Id(anna)).Employee;
            Assert.Equal(("4711", user, DefaultModel, 25), (read.StampCardNumber, read.PritevikUserId, read.WorkTimeModelId, read.VacDays));
            Assert.Equal(At(2024, 3, 1), read.HiringDate);
            Assert.Equal(At(2030, 6, 30), read.ReleasedDate);
            // Groups come back in no promised order, so both lists are sorted before they are
            // compared.
            Assert.Equal(new[] { office, workshop }.Order(), read.ListOfEmployeeGroupId.Order());
            Assert.Contains(_Client.GetAllEmployees(new Empty()).Employees, e => e.Guid == anna);
            Assert.Equal(anna, _Client.GetEmployeeByUser(Id(user)).Employee.Guid);
            Assert.Contains(_Client.GetEmployeesByWorkTimeModel(Id(DefaultModel)).Employees, e => e.Guid == anna);
            Assert.True(_Client.HasTTEmployee(Id(user)).Success);
            GetUserByGuidResponse name = _Client.GetUserByGuid(Id(user));
            Assert.Equal(("aberg", "Anna", "Berg"), (name.UserName, name.FirstName, name.LastName));
            // An unknown user guid yields a response with an empty Guid rather than an error.
            Assert.Equal("", _Client.GetUserByGuid(Id(NewId())).Guid);

            // A write sets the groups to those listed; joins are written and deleted by the pair.
            read.ListOfEmployeeGroupId.Remove(workshop);
            Assert.True(_Client.WriteEmployee(new EmployeeRequest { Employee = read }).Success);
            var joins = _Client.GetAllJoinEmployeeGroup(new Empty()).JoinEmployeeGroups.Where(j => j.EmployeeId == anna).Select(j => j.EmployeeGroupId);
            Assert.Equal(new[] { office }, joins);
            JoinEmployeeGroup toOffice = new JoinEmployeeGroup { EmployeeId = anna, EmployeeGroupId = office };
            Assert.True(_Client.DeleteJoinGroupEmployee(toOffice).Success);
            // Deleting the same join a second time reports false, since no row was removed.
            Assert.False(_Client.DeleteJoinGroupEmployee(toOffice).Success);
            Assert.True(_Client.WriteJoinGroupEmployee(toOffice).Success);
            Assert.True(_Client.WriteJoinGroupEmployee(new JoinEmployeeGroup { EmployeeId = anna, EmployeeGroupId = workshop }).Success);
            // Deleting a group also drops its joins, so the employee's list shows only the
            // workshop group.
            Assert.True(_Client.DeleteEmployeeGroup(Id(office)).Success);
            Assert.Equal(new[] { workshop }, _Client.GetEmployee(Id(anna)).Employee.ListOfEmployeeGroupId);
            Assert.DoesNotContain(_Client.GetAllEmployeeGroups(new Empty()).EmployeeGroups, g => g.Guid == office);

            Assert.True(_Client.DeleteEmployee(new EmployeeRequest { Employee = new Employee { Guid = anna } }).Success);
            // A deleted employee comes back as a null Employee field, its joins and its user link
            // are gone, and a second delete reports false.
            Assert.Null(_Client.GetEmployee(Id(anna)).Employee);
            Assert.False(_Client.HasTTEmployee(Id(user)).Success);
            Assert.DoesNotContain(_Client.GetAllJoinEmployeeGroup(new Empty()).JoinEmployeeGroups, j => j.EmployeeId == anna);
            Assert.False(_Client.DeleteEmployee(new EmployeeRequest { Employee = new Employee { Guid = anna } }).Success);
        }

        [Fact]
        public void DayWithStampsBalanceAndTablet()
        {
            string ben = WriteEmployee(e => { e.WorkTimeBalance = 60; e.VacDays = 20; });
            string day = WriteDay(ben, At(2025, 3, 3), Constants.GUID_DAY_TYPE_WORKDAY);
            string assignment = NewId();
            Assert.True(_Client.WriteAssignment(new Assignment { Guid = assignment, NameDe = "Jahresnachprüfung" }).Success);
            // 08:00-16:30 with a 20-minute break (30 is the minimum) and 15 minutes away: 7:45, 15 minutes short.
            WriteStamps(ben, day, (7, At(2025, 3, 3, 16, 30)), (0, At(2025, 3, 3, 8, 0)), (1, At(2025, 3, 3, 12, 0)), (2, At(2025, 3, 3, 12, 20)),
                (3, At(2025, 3, 3, 14, 0)), (4, At(2025, 3, 3, 14, 15)));
            // This stamp carries an assignment; writing it also records a join between the
            // assignment and the day, checked below.
            Assert.True(_Client.WriteStamp(new Stamp { Guid = NewId(), DayId = day, EmployeeId = ben, Status = 5, StampTime = At(2025, 3, 3, 9, 0), AssignmentId = assignment }).Success);

            Day read = _Client.GetDayByGuid(Id(day)).Day;
            Assert.Equal((ben, At(2025, 3, 3)), (read.EmployeeId, read.Date));
            // Lookup by employee and date ignores the time of day: 10:00 finds the day stored at
            // midnight, and the next date finds none.
            Assert.Equal(day, _Client.GetDayByEmployeeAndDate(new GuidAndTimestampRequest { Guid = ben, Timestamp = At(2025, 3, 3, 10, 0) }).Day.Guid);
            Assert.Null(_Client.GetDayByEmployeeAndDate(new GuidAndTimestampRequest { Guid = ben, Timestamp = At(2025, 3, 4) }).Day);
            // The stamps were written out of order but come back sorted by time: 08:00, 09:00,
            // 12:00, 12:20, 14:00, 14:15, 16:30.
            Assert.Equal(new[] { 0, 5, 1, 2, 3, 4, 7 }, _Client.GetStampsByDay(Id(day)).Stamps.Select(s => s.Status));
            Assert.Equal(new[] { day }, _Client.GetDaysByEmployeeAndYear(new EmployeeAndYearRequest { EmployeeId = ben, Year = 2025 }).Days.Select(d => d.Guid));
            Assert.Empty(_Client.GetDaysByEmployeeAndYear(new EmployeeAndYearRequest { EmployeeId = ben, Year = 2024 }).Days);
            Assert.Contains(_Client.GetDaysByYear(new YearRequest { Year = 2025 }).Days, d => d.Guid == day);
            // Seven stamps: the six from WriteStamps plus the one with the assignment.
            Assert.Equal(7, _Client.GetStampsByEmployeeAndYear(new EmployeeAndYearRequest { EmployeeId = ben, Year = 2025 }).Stamps.Count);
            Assert.DoesNotContain(_Client.GetStampsByYear(new YearRequest { Year = 2024 }).Stamps, s => s.EmployeeId == ben);
            Assert.Contains(_Client.GetAllJoinAssignmentDay(new Empty()).JoinAssignmentDays, j => j.AssignmentId == assignment && j.DayId == day);

            BalanceSnapshot snapshot = _Client.GetBalanceSnapshot(Id(ben));
            // The 60 stored minutes plus the day's -15 give 45; vacation days pass through as
            // stored.
            Assert.Equal((ben, 45, 20), (snapshot.EmployeeId, snapshot.WorkTimeBalance, snapshot.VacDays));

            // The tablet's stamps make the next day, checked as the program checks its own.
            Stamp tablet = new Stamp { EmployeeId = ben, TimeClockId = DefaultClock, Status = 0, StampTime = At(2025, 3, 4, 7, 0) };
            Assert.Equal(new TabletStampResponse { Status = 0, WorkTimeBalance = 45 }, _Client.WriteStampFromTabletWithBalance(tablet));
            // -1 marks a refused tablet stamp. A second stamp-in on the same day is rejected, and
            // so, on the next line, is status 2 without a status 1 before it.
            Assert.Equal(-1, _Client.WriteStampFromTablet(tablet).Value);
            Assert.Equal(-1, _Client.WriteStampFromTablet(new Stamp(tablet) { Status = 2, StampTime = At(2025, 3, 4, 9, 0) }).Value);
            // 07:00 to 16:00 is 540 minutes. With no break stamped, the 30-minute minimum comes
            // off, leaving 510 against the target of 480, so the day adds 30 and 45 + 30 = 75.
            Assert.Equal(new TabletStampResponse { Status = 7, WorkTimeBalance = 75 }, _Client.WriteStampFromTabletWithBalance(new Stamp(tablet) { Status = 7, StampTime = At(2025, 3, 4, 16, 0) }));
            Day made = _Client.GetDayByEmployeeAndDate(new GuidAndTimestampRequest { Guid = ben, Timestamp = At(2025, 3, 4) }).Day;
            Assert.Equal((Constants.GUID_DAY_TYPE_WORKDAY.ToString(), DefaultModel, true), (made.DayTypeId, made.WorkTimeModelId, made.Active));
            // Only the two accepted tablet stamps are stored under the clock; refused stamps leave
            // no row.
            Assert.Equal(2, _Client.GetStampsByTimeClock(Id(DefaultClock)).Stamps.Count(s => s.EmployeeId == ben));
            // A status-7 stamp on a later date with no stamp-in that day is refused too.
            Assert.Equal(-1, _Client.WriteStampFromTablet(new Stamp(tablet) { Status = 7, StampTime = At(2025, 3, 5, 16, 0) }).Value);

            // GetStampsByEmployee lists in time order, so the first entry is the 08:00 stamp of
            // the first day.
            Stamp first = _Client.GetStampsByEmployee(Id(ben)).Stamps[0];
            Assert.Equal(At(2025, 3, 3, 8, 0), _Client.GetStamp(Id(first.Guid)).Stamp.StampTime);
            Assert.True(_Client.DeleteStamp(Id(first.Guid)).Success);
            Assert.Null(_Client.GetStamp(Id(first.Guid)).Stamp);
            // Deleting a day removes its stamps and its assignment joins; deleting it again
            // reports false.
            Assert.True(_Client.DeleteDay(Id(day)).Success);
            Assert.Empty(_Client.GetStampsByDay(Id(day)).Stamps);
            Assert.DoesNotContain(_Client.GetAllJoinAssignmentDay(new Empty()).JoinAssignmentDays, j => j.DayId == day);
            Assert.False(_Client.DeleteDay(Id(day)).Success);
        }

        [Fact]
        public void BaseDataWriteReadDelete()
        {
            List<DayType> types = _Client.GetAllDayTypes(new Empty()).DayTypes.ToList();
            // Day types come back ordered, with the workday first on a fresh database.
            Assert.Equal(("Arbeitstag", Constants.GUID_DAY_TYPE_WORKDAY.ToString()), (types[0].NameDe, types[0].Guid));
            string type = NewId();
            Assert.True(_Client.WriteDayType(new DayType { Guid = type, NameDe = "Dienstreise", NameEn = "Business trip", OrderBy = 20, ShortcutDe = "DR" }).Success);
            // With OrderBy 20, the new type sorts after every type the created database holds.
            Assert.Equal("DR", _Client.GetAllDayTypes(new Empty()).DayTypes.Last().ShortcutDe);

            string holiday = NewId();
            Assert.True(_Client.WriteCustomHoliday(new CustomHoliday { Guid = holiday, NameDe = "Betriebsfeier", Date = At(2025, 7, 4) }).Success);
            Assert.Equal(At(2025, 7, 4), _Client.GetAllCustomHolidays(new Empty()).CustomHolidays.Single(h => h.Guid == holiday).Date);
            Assert.True(_Client.DeleteCustomHoliday(Id(holiday)).Success);
            // The list is empty after the delete, so the fresh database has no custom holidays and
            // no other test in this class adds one.
            Assert.Empty(_Client.GetAllCustomHolidays(new Empty()).CustomHolidays);

            SystemSettings settings = _Client.GetSystemSettings(new Empty()).SystemSettings.Single();
            Assert.Equal((true, At(2000, 3, 31)), (settings.CompanyVacAsUserVac, settings.HolidaysExpireAt));
            settings.UseQrCodeForStamping = true;
            settings.SystemUtcTimezone = 2;
            Assert.True(_Client.WriteSettings(settings).Success);
            // Comparing the whole message checks that every field survives the write and the read,
            // not only the two that were changed.
            Assert.Equal(settings, _Client.GetSystemSettings(new Empty()).SystemSettings.Single());

            List<TimeClockType> clockTypes = _Client.GetAllTimeClockTypes(new Empty()).TimeClockTypes.ToList();
            // Clock types are listed by name, so index 2 below is the terminal type.
            Assert.Equal(new[] { "Software", "Tablet", "Terminal" }, clockTypes.Select(t => t.Name));
            // This exact list needs every other test in the class to leave no clock behind; the
            // clock made below is deleted again.
            Assert.Equal(new[] { "Manuell", "Standard" }, _Client.GetAllTimeClocks(new Empty()).TimeClocks.Select(c => c.Name));
            TimeClock clock = new TimeClock { Guid = NewId(), TimeClockTypeId = clockTypes[2].Guid, IpAddress = "127.0.0.1", Port = 50819, Active = true, UtcTimezone = 1, Name = "Halle 2", AndroidId = "" };
            Assert.True(_Client.WriteTimeClock(clock).Success);
            Assert.Equal(clock, _Client.GetAllTimeClocks(new Empty()).TimeClocks.Single(c => c.Guid == clock.Guid));
            Assert.True(_Client.DeleteTimeClock(Id(clock.Guid)).Success);

            // Core work times carry only a time of day, so they are built on the first day of year
            // 1.
            WorkTimeModel model = new WorkTimeModel { Guid = NewId(), NameDe = "Teilzeit", NameEn = "Part time", WorkTimeTarget = 240, BreakTime = 0, MaxBalance = 600, Weekdays = 7, CoreWorkTimeBegin = At(1, 1, 1, 9, 0), CoreWorkTimeEnd = At(1, 1, 1, 12, 0) };
            Assert.True(_Client.WriteWorkTimeModel(model).Success);
            Assert.Equal(model, _Client.GetAllWorkTimeModels(new Empty()).WorkTimeModels.Single(m => m.Guid == model.Guid));
            Assert.True(_Client.DeleteWorkTimeModel(Id(model.Guid)).Success);
            Assert.DoesNotContain(_Client.GetAllWorkTimeModels(new Empty()).WorkTimeModels, m => m.Guid == model.Guid);

            Assignment assignment = new Assignment { Guid = NewId(), NameDe = "Lackierung", NameEn = "Painting", Active = true };
            Assert.True(_Client.WriteAssignment(assignment).Success);
            Assert.Equal(assignment, _Client.GetAllAssignments(new Empty()).Assignments.Single(a => a.Guid == assignment.Guid));
            Assert.True(_Client.DeleteAssignment(Id(assignment.Guid)).Success);
            Assert.DoesNotContain(_Client.GetAllAssignments(new Empty()).Assignments, a => a.Guid == assignment.Guid);
        }

        [Fact]
        public void WritesNamingUnknownRecordsFail()
        {
            string carl = WriteEmployee();
            string day = WriteDay(carl, At(2025, 5, 5), Constants.GUID_DAY_TYPE_WORKDAY);
            // The day names an unknown employee, so the write fails rather than storing a day that
            // belongs to no one.
            Assert.False(_Client.WriteDay(new Day { Guid = NewId(), EmployeeId = NewId(), Date = At(2025, 5, 6) }).Success);
            // A stamp is checked against both its day and its employee; an unknown value in either
            // fails the write.
            Assert.False(_Client.WriteStamp(new Stamp { Guid = NewId(), DayId = NewId(), EmployeeId = carl, StampTime = At(2025, 5, 5, 8, 0) }).Success);
            Assert.False(_Client.WriteStamp(new Stamp { Guid = NewId(), DayId = day, EmployeeId = NewId(), StampTime = At(2025, 5, 5, 8, 0) }).Success);
            Assert.False(_Client.WriteJoinGroupEmployee(new JoinEmployeeGroup { EmployeeId = NewId(), EmployeeGroupId = NewId() }).Success);
            Employee withUnknownGroup = _Client.GetEmployee(Id(carl)).Employee;
            withUnknownGroup.ListOfEmployeeGroupId.Add(NewId());
            // A single unknown group id fails the whole employee write.
            Assert.False(_Client.WriteEmployee(new EmployeeRequest { Employee = withUnknownGroup }).Success);
            // Unknown employees give -1 from the tablet call and NotFound from the balance
            // snapshot, while an id that is not a guid gives InvalidArgument.
            Assert.Equal(-1, _Client.WriteStampFromTablet(new Stamp { EmployeeId = NewId(), StampTime = At(2025, 5, 5, 8, 0) }).Value);
            Assert.Equal(StatusCode.NotFound, Assert.Throws<RpcException>(() => _Client.GetBalanceSnapshot(Id(NewId()))).StatusCode);
            Assert.Equal(StatusCode.InvalidArgument, Assert.Throws<RpcException>(() => _Client.GetDayByGuid(Id("day 1"))).StatusCode);
        }

        [Fact]
        public void VacationActivityModelUseAndRecentDays()
        {
            string dora = WriteEmployee();
            WriteDay(dora, At(2025, 1, 10), Constants.GUID_DAY_TYPE_VACATIONDAY);
            WriteDay(dora, At(2025, 1, 13), Constants.GUID_DAY_TYPE_VACATIONDAY_HALF);
            WriteDay(dora, At(2025, 1, 14), Constants.GUID_DAY_TYPE_ILLDAY);
            WriteDay(dora, At(2025, 2, 3), Constants.GUID_DAY_TYPE_VACATIONDAY);
            // Counts vacation days up to and including the date. The full day gives 1 on its own
            // date, the half day adds one just like a full day, the illness day adds nothing, and
            // the later full day makes 3.
            int VacationUntil(Timestamp date) => _Client.GetNumberOfVacationDaysUntilDate(new GuidAndTimestampRequest { Guid = dora, Timestamp = date }).Value;
            Assert.Equal((0, 1, 2, 3), (VacationUntil(At(2025, 1, 9)), VacationUntil(At(2025, 1, 10)), VacationUntil(At(2025, 2, 2)), VacationUntil(At(2025, 12, 31))));

            // Active until released: a release date still to come keeps the employee active.
            Assert.True(_Client.EmployeeIsActive(Id(dora)).Success);
            // A release date 30 days ahead still counts as active. A past release date does not,
            // being released with no date means inactive, and an unknown id is simply false.
            Assert.True(_Client.EmployeeIsActive(Id(WriteEmployee(e => { e.IsReleased = true; e.ReleasedDate = Timestamp.FromDateTime(DateTime.UtcNow.Date.AddDays(30)); }))).Success);
            Assert.False(_Client.EmployeeIsActive(Id(WriteEmployee(e => { e.IsReleased = true; e.ReleasedDate = At(2024, 12, 31); }))).Success);
            Assert.False(_Client.EmployeeIsActive(Id(WriteEmployee(e => e.IsReleased = true))).Success);
            Assert.False(_Client.EmployeeIsActive(Id(NewId())).Success);

            // A model is in use while an employee or a day refers to it.
            string model = NewId(), other = NewId();
            Assert.True(_Client.WriteWorkTimeModel(new WorkTimeModel { Guid = model, NameDe = "Nacht", WorkTimeTarget = 420 }).Success);
            Assert.False(_Client.IsWTMUsed(Id(model)).Success);
            WriteDay(dora, At(2025, 3, 1), Constants.GUID_DAY_TYPE_WORKDAY, model);
            Assert.True(_Client.IsWTMUsed(Id(model)).Success);
            Assert.False(_Client.IsWTMUsed(Id(other)).Success);
            WriteEmployee(e => e.WorkTimeModelId = other);
            // The other id was never stored as a model; it counts as used once an employee refers
            // to it, so the check looks at references.
            Assert.True(_Client.IsWTMUsed(Id(other)).Success);

            string eva = WriteEmployee();
            // Dates two days outside and two days inside the two-year window keep the check away
            // from the boundary day itself.
            WriteDay(eva, Timestamp.FromDateTime(DateTime.UtcNow.Date.AddYears(-2).AddDays(-2)), Constants.GUID_DAY_TYPE_WORKDAY);
            Assert.False(_Client.HasDaysInLast2Years(Id(eva)).Success);
            WriteDay(eva, Timestamp.FromDateTime(DateTime.UtcNow.Date.AddYears(-2).AddDays(2)), Constants.GUID_DAY_TYPE_WORKDAY);
            Assert.True(_Client.HasDaysInLast2Years(Id(eva)).Success);
        }

        [Fact]
        public void BalanceRulesOfTheDay()
        {
            // Half vacation day: 08:00-12:00 less the 30-minute minimum break is 3:30, the target
            // is 480/2 - 30; a longer stamped break counts in full; other day types count nothing.
            string fritz = WriteEmployee();
            string half = WriteDay(fritz, At(2025, 4, 1), Constants.GUID_DAY_TYPE_VACATIONDAY_HALF);
            WriteStamps(fritz, half, (0, At(2025, 4, 1, 8, 0)), (7, At(2025, 4, 1, 12, 0)));
            Assert.Equal(0, _Client.GetBalanceSnapshot(Id(fritz)).WorkTimeBalance);
            string full = WriteDay(fritz, At(2025, 4, 2), Constants.GUID_DAY_TYPE_WORKDAY);
            // 07:00 to 17:00 is 600 minutes. The stamped hour of break exceeds the 30-minute
            // minimum and comes off in full, leaving 540, which is 60 over the target of 480.
            WriteStamps(fritz, full, (0, At(2025, 4, 2, 7, 0)), (1, At(2025, 4, 2, 11, 0)), (2, At(2025, 4, 2, 12, 0)), (7, At(2025, 4, 2, 17, 0)));
            Assert.Equal(60, _Client.GetBalanceSnapshot(Id(fritz)).WorkTimeBalance);
            string ill = WriteDay(fritz, At(2025, 4, 3), Constants.GUID_DAY_TYPE_ILLDAY);
            WriteStamps(fritz, ill, (0, At(2025, 4, 3, 7, 0)), (7, At(2025, 4, 3, 17, 0)));
            Assert.Equal(60, _Client.GetBalanceSnapshot(Id(fritz)).WorkTimeBalance);
            // A day whose balance is counted into the employee's no longer adds to it.
            Day counted = _Client.GetDayByGuid(Id(full)).Day;
            counted.WorkTimeBalanceCalced = true;
            Assert.True(_Client.WriteDay(counted).Success);
            // The employee's stored balance is 0, and with the counted day left out only the half
            // day and the illness day remain, both adding 0.
            Assert.Equal(0, _Client.GetBalanceSnapshot(Id(fritz)).WorkTimeBalance);
        }

        [Fact]
        public void TabletAdminCheckAgainstStoredPassword()
        {
            // Both users store the same password and differ only in the admin flag.
            _Db.Exec("INSERT INTO amo_user (guid, user_name, password, is_admin) VALUES (@g, 'chef', 'geheim', true), (@h, 'gast', 'geheim', false)", System.Guid.NewGuid(), System.Guid.NewGuid());
            Assert.True(_Client.CheckAdminPasswordFromTablet(new LoginRequest { UserName = "chef", Password = "geheim" }).Success);
            // Changing the case of one letter fails, so the password comparison is case-sensitive.
            Assert.False(_Client.CheckAdminPasswordFromTablet(new LoginRequest { UserName = "chef", Password = "Geheim" }).Success);
            // The correct password of a user who is not an admin is still refused.
            Assert.False(_Client.CheckAdminPasswordFromTablet(new LoginRequest { UserName = "gast", Password = "geheim" }).Success);
        }
    }
}

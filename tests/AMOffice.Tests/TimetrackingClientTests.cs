/*
 * Tests the library's client-side time-tracking classes, which save, load and delete through the
 * static Session and its network client. They run against a server on a database of their own. The
 * class fixture recreates that database, starts the server and points Session at it through the
 * settings file. The Session collection keeps other classes that use Session from running at the
 * same time. Tests add base rows by SQL or gRPC, then work through the client classes and compare
 * what comes back, including the rule checks that make Save throw.
 */
using System.Diagnostics;
using AMOfficeClassLibrary.Resources;
using AMOfficeDBConnector;
using AMOfficeShared;
using AMOfficeShared.Enums;
using Fennotix.Base.Iam;
using Fennotix.Base.Timetracking;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Rpc = VallaVo;
using Xunit;
using Status = Fennotix.Base.Timetracking.ClientStamp.STAMP_STATUS_ENUM;

namespace AMOffice.Tests
{
    /// <summary>
    /// The time-tracking client classes through the library's public calls, against the server
    /// started on the database amoffice_i9; Session.NetworkClient is made from the settings file.
    /// </summary>
    [Collection("Session")]
    public class TimetrackingClientTests : IClassFixture<TimetrackingClientTests.Server>
    {
        static readonly Guid DefaultModel = new Guid("cf514b37-2be6-4888-9cec-2830e31b8b15");
        readonly Server _Server;

        public class Server : IDisposable
        {
            const int Port = 50910;
            readonly Process _Process;
            readonly Channel _Channel;
            public readonly Rpc.AMOgRPCService.AMOgRPCServiceClient Client;
            public readonly DatabaseConnector Db = new DatabaseConnector(new DatabaseHelper("localhost"), false) { Database = "amoffice_i9" };

            public Server()
            {
                string config = Programs.Config(("DBName", "amoffice_i9"), ("ServerDirectory", "/nonexistent/amoffice"), ("Port", Port.ToString()));
                Programs.AmosWithConfig(config, "dbcreate", "--force");
                _Process = Programs.StartServer(config, Port, out _Channel);
                Client = new Rpc.AMOgRPCService.AMOgRPCServiceClient(_Channel);
                // The library's client takes the server's address from the settings file.
                Environment.SetEnvironmentVariable("AMOFFICE_CONFIG", config);
                // Clearing the client and then reading it makes Session build a new one while
                // AMOFFICE_CONFIG names this config; once the client exists, the variable is
                // cleared again.
                Session.NetworkClient = null;
                Assert.NotNull(Session.NetworkClient);
                Environment.SetEnvironmentVariable("AMOFFICE_CONFIG", null);
            }

            public void Dispose()
            {
                // Clears the shared client so nothing later in the run keeps calling a server that
                // is about to be killed.
                Session.NetworkClient = null;
                _Channel.ShutdownAsync().Wait();
                _Process.Kill();
                _Process.WaitForExit();
            }
        }

        public TimetrackingClientTests(Server server)
        {
            _Server = server;
        }

        /// <summary>
        /// A stored employee with the default work-time model (480 min, 30 min break), linked to
        /// a user of the name.
        /// </summary>
        Guid NewEmployee(string first, string last)
        {
            // The user row goes in by SQL. The employee is written through the RPC, so the test
            // fails at once if the server rejects it.
            Guid user = Guid.NewGuid(), employee = Guid.NewGuid();
            _Server.Db.Exec("INSERT INTO amo_user (guid, user_name, first_name, last_name) VALUES (@g, @u, @f, @l)", user, first + last, first, last);
            Rpc.Employee message = new Rpc.Employee { Guid = employee.ToString(), WorkTimeModelId = DefaultModel.ToString(), PritevikUserId = user.ToString(), VacDays = 20 };
            Assert.True(_Server.Client.WriteEmployee(new Rpc.EmployeeRequest { Employee = message }).Success);
            return employee;
        }

        static ClientStamp Stamp(Guid employee, DateTime time, Status status)
        {
            // Every stamp uses the manual clock. As the tests show, Save throws when a stamp
            // breaks the day's order, so callers wrap it in Assert.Throws.
            ClientStamp stamp = new ClientStamp { EmployeeId = employee, StampTime = time, Status = (int)status, TimeClockId = ClientTimeClock.MANUAL_TIME_CLOCK };
            stamp.Save();
            return stamp;
        }

        [Fact]
        public void StampsMakeADayWithWorkTimeBalanceAndDescription()
        {
            Guid employee = NewEmployee("Max", "Muster");
            // Each test uses its own date and a new employee, so the days they create never
            // collide in the shared database.
            DateTime day = new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Local);
            ClientStamp arrives = Stamp(employee, day.AddHours(8), Status.ARRIVES);
            Stamp(employee, day.AddHours(12), Status.BREAK_BEGIN);
            Stamp(employee, day.AddHours(12.75), Status.BREAK_END);
            Stamp(employee, day.AddHours(16.5), Status.LEAVES);

            ClientDay read = new ClientDay();
            // GetClientDay finds the day the saved stamps were filed under; Load then reads it
            // again by guid, stamps included.
            read.Load(ClientDay.GetClientDay(employee, day).Guid);
            Assert.Equal((employee, Constants.GUID_DAY_TYPE_WORKDAY, DefaultModel, DateOnly.FromDateTime(day), true), (read.EmployeeId, read.DayTypeId, read.WorkTimeModelId, read.Date, read.Active));
            Assert.Equal(4, read.ListOfStamps.Count);
            Assert.Equal(read.Guid, arrives.DayId);
            // 08:00 to 16:30 less a 45 min break against the model's 8 h.
            Assert.Equal(new TimeSpan(7, 45, 0), read.WorkTime);
            // 08:00 to 16:30 is 510 minutes; less 45 that leaves 465, and 465 against a target of
            // 480 gives -15, printed as signed hours and minutes.
            Assert.Equal("-00:15", read.WorkTimeBalanceString);
            // Loading the same guid again must not double the stamps or the work time, so Load
            // replaces what the object held.
            read.Load(read.Guid);
            Assert.Equal((4, new TimeSpan(7, 45, 0)), (read.ListOfStamps.Count, read.WorkTime));
            // The description holds the user's first and last name, the work time, then the
            // stamp-in and stamp-out times, one per line.
            Assert.Equal(string.Join(Environment.NewLine, "Max Muster", string.Format(Resources.WorkTime, 7, 45),
                string.Format(Resources.stampedIn, "08:00"), string.Format(Resources.stampedOut, "16:30")), read.GetDayDescription());

            // The day has its stamp-in: a second one is refused and not stored.
            Exception twice = Assert.Throws<Exception>(() => Stamp(employee, day.AddHours(17), Status.ARRIVES));
            Assert.Equal(string.Format(Resources.MsgAlreadyStampedIn, read.Date.ToShortDateString()), twice.Message);
            // The refusal comes before anything is stored: the server still has four stamps for
            // the day.
            Assert.Equal(4, Session.NetworkClient.GetStampsByDay(read.Guid).Count());

            // An away-end stamp ahead of its begin pairs with nothing; a day type not loaded has no description.
            read.ListOfStamps.Insert(0, new ClientStamp { Status = (int)Status.ABSENCE_END, StampTime = day.AddHours(9) });
            Assert.Equal(TimeSpan.Zero, read.AbsenceTime);
            read.DayTypeId = Guid.NewGuid();
            // With a day type that matches no loaded type, GetDayDescription returns an empty
            // string instead of the lines checked above.
            Assert.Equal("", read.GetDayDescription());
        }

        [Fact]
        public void StampsThatLackTheirPredecessorAreRefused()
        {
            Guid employee = NewEmployee("Eva", "Ende");
            DateTime day = new DateTime(2026, 3, 3, 0, 0, 0, DateTimeKind.Local);
            // A stamp-out on a day with no stamp-in is refused before any day record is made, as
            // the null lookup that follows shows.
            Exception leaves = Assert.Throws<Exception>(() => Stamp(employee, day.AddHours(16), Status.LEAVES));
            Assert.Equal(Resources.MsgNotStampedIn, leaves.Message);
            Assert.Null(ClientDay.GetClientDay(employee, day));

            Stamp(employee, day.AddHours(8), Status.ARRIVES);
            // After a stamp-in, a break end with no break begin is refused with its own message.
            Exception breakEnd = Assert.Throws<Exception>(() => Stamp(employee, day.AddHours(12), Status.BREAK_END));
            Assert.Equal(Resources.MsgNotOnBreak, breakEnd.Message);
        }

        [Fact]
        public void DeletingTheLastStampOfADayDeletesTheDay()
        {
            Guid employee = NewEmployee("Otto", "Weg");
            DateTime day = new DateTime(2026, 3, 4, 0, 0, 0, DateTimeKind.Local);
            ClientStamp arrives = Stamp(employee, day.AddHours(7), Status.ARRIVES);
            ClientStamp leaves = Stamp(employee, day.AddHours(15), Status.LEAVES);

            // Deleting one of two stamps removes only that stamp; the day stays while a stamp is
            // left.
            leaves.Delete();
            Assert.Null(Session.NetworkClient.GetStamp(leaves.Guid));
            Assert.NotNull(ClientDay.GetClientDay(employee, day));
            ClientStamp loaded = new ClientStamp();
            loaded.Load(arrives.Guid);
            Assert.Equal((arrives.DayId, day.AddHours(7)), (loaded.DayId, loaded.StampTime));
            loaded.Delete();
            Assert.Null(ClientDay.GetClientDay(employee, day));
        }

        [Fact]
        public void StampTimeSurvivesUpdates()
        {
            Guid employee = NewEmployee("Ida", "Zeit");
            DateTime day = new DateTime(2026, 3, 5, 0, 0, 0, DateTimeKind.Local);
            // 23:30 local time is late enough that a UTC conversion could move the stamp across
            // midnight. The day's date and the stamp time must both stay unchanged through two
            // updates.
            ClientStamp stamp = Stamp(employee, day.AddHours(23.5), Status.ARRIVES);
            Assert.Equal(DateOnly.FromDateTime(day), Session.NetworkClient.GetDay(stamp.DayId).Date);
            stamp.Update();
            stamp.Update();
            Assert.Equal(day.AddHours(23.5), Session.NetworkClient.GetStamp(stamp.Guid).StampTime);
        }

        [Fact]
        public void WorkTimeModelWritesWhatItHolds()
        {
            ClientWorkTimeModel model = new ClientWorkTimeModel { NameDe = "Teilzeit", NameEn = "Part time", WorkTimeTarget = 240, BreakTime = 15, MaxBalance = 600, WeekDays = 7 };
            model.Save();
            ClientWorkTimeModel read = Session.GetListOfWorkTimeModel().Single(m => m.Guid == model.Guid);
            Assert.Equal(("Teilzeit", 240, 15, 600, 7), (read.NameDe, read.WorkTimeTarget, read.BreakTime, read.MaxBalance, read.WeekDays));
            Assert.True(read.IsWorkingDay(2) && !read.IsWorkingDay(3));

            // The TimeSpan setter stores minutes: 5 hours becomes 300.
            read.WorkTimeTargetAsTimeSpan = TimeSpan.FromHours(5);
            Assert.Equal(300, read.WorkTimeTarget);
            read.Save();
            Assert.Equal(300, Session.GetListOfWorkTimeModel().Single(m => m.Guid == model.Guid).WorkTimeTarget);
            read.Delete();
            Assert.DoesNotContain(Session.GetListOfWorkTimeModel(), m => m.Guid == model.Guid);
        }

        [Fact]
        public void TimeClockWithUniqueName()
        {
            ClientTimeClock clock = new ClientTimeClock { Name = "Halle 2", Ipaddress = "127.0.0.1", Port = 50919, Active = true, UtcTimezone = 1, TimeClockTypeId = new Guid("efb2eb81-2694-4f89-90a3-f1c05040393a") };
            // HasUniqueName is true both before and after Save, so a clock's own stored record
            // does not count as a clash.
            Assert.True(clock.HasUniqueName());
            clock.Save();
            Assert.True(clock.HasUniqueName());
            // A new clock whose name differs only in letter case is not unique, so names are
            // compared without regard to case.
            Assert.False(new ClientTimeClock { Name = "HALLE 2" }.HasUniqueName());

            ClientTimeClock read = new ClientTimeClock();
            read.Load(clock.Guid);
            // IpPort joins address and port inside parentheses, and an AndroidId that was never
            // set reads back as an empty string.
            Assert.Equal((clock.Guid, "Halle 2", "(127.0.0.1:50919)", 1, ""), (read.Guid, read.Name, read.IpPort, read.UtcTimezone, read.AndroidId));
            read.Delete();
            Assert.Null(ClientTimeClock.GetByGuid(clock.Guid));
        }

        [Fact]
        public void SystemSettingsWriteAndReadBack()
        {
            ClientSystemSettings settings = new ClientSystemSettings(Session.NetworkClient.GetSystemSettings()[0]);
            // The created database holds one settings row with this default; Single below shows
            // that Save updates that row rather than adding one.
            Assert.Equal(new DateOnly(2000, 3, 31), settings.HolidaysExpireAt);
            settings.HolidaysExpireAt = new DateOnly(2026, 4, 30);
            settings.UseQRCodeForStamping = true;
            settings.Save();
            ClientSystemSettings read = new ClientSystemSettings(Session.NetworkClient.GetSystemSettings().Single());
            // CompanyVacAsUserVac was never touched and must keep its value through Save.
            Assert.Equal((settings.Guid, new DateOnly(2026, 4, 30), true, true), (read.Guid, read.HolidaysExpireAt, read.UseQRCodeForStamping, read.CompanyVacAsUserVac));
        }

        [Fact]
        public void DayTypesAreReadInTheSessionLanguageOnly()
        {
            // Session.Language is static, so the finally block restores it for the other tests in
            // the Session collection.
            Language language = Session.Language;
            try
            {
                Session.Language = Language.German;
                ClientDayType workday = Session.GetListOfDayType().Single(t => t.Guid == Constants.GUID_DAY_TYPE_WORKDAY);
                Assert.Equal(("Arbeitstag", "A"), (workday.LocalizedName, workday.Shortcut));
                // Shortcut lookup knows only the current language's shortcuts: "U*" resolves in
                // German, while after the switch "V" resolves in English and "U" returns null.
                Assert.Equal("Urlaubstag", ClientDayType.LongDayTypeString("U*"));
                Session.Language = Language.English;
                Assert.Equal("Vacation day", ClientDayType.LongDayTypeString("V"));
                Assert.Null(ClientDayType.LongDayTypeString("U"));
                // Day types are read-only through the client: Save throws.
                Assert.Throws<NotSupportedException>(() => workday.Save());
            }
            finally
            {
                Session.Language = language;
            }
        }

        [Fact]
        public void AssignmentsAndHolidaysListWhatTheServerHolds()
        {
            string assignment = Guid.NewGuid().ToString(), holiday = Guid.NewGuid().ToString();
            Assert.True(_Server.Client.WriteAssignment(new Rpc.Assignment { Guid = assignment, NameDe = "Wartung", NameEn = "Maintenance", Active = true }).Success);
            Timestamp date = Timestamp.FromDateTime(new DateTime(2026, 6, 12, 0, 0, 0, DateTimeKind.Utc));
            Assert.True(_Server.Client.WriteCustomHoliday(new Rpc.CustomHoliday { Guid = holiday, NameDe = "Betriebsfest", NameEn = "Company party", Date = date }).Success);

            ClientAssignment read = new ListOfAssignment().Single(a => a.Guid.ToString() == assignment);
            Assert.Equal(("Wartung", "Maintenance", true), (read.NameDe, read.NameEn, read.Active));
            // The parameterless list stays empty even though a holiday exists; only the
            // constructor given true fills it from the server.
            Assert.Empty(new ListOfCustomHoliday());
            ClientCustomHoliday day = new ListOfCustomHoliday(true).Single(h => h.Guid.ToString() == holiday);
            // The holiday was written as UTC midnight and comes back as the same calendar date.
            Assert.Equal(("Betriebsfest", new DateOnly(2026, 6, 12)), (day.NameDe, day.Date));
        }
    }
}

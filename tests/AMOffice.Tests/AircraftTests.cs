/*
 * Runs integration tests of aircraft handling against a real database. The class fixture creates
 * that database once and adds two users, and each test instance then points the static Session at
 * it, as the admin. The helpers build saved devices and a standard aircraft whose maturity state
 * is known in advance. The tests then check reloading, operation-time changes, user filtering,
 * copy and move, JSON import, export, cover sheets, the maturity rules and the server's background
 * check. The Session collection keeps them from running in parallel, since Session is shared
 * static state.
 */
using System.Diagnostics;
using AMOfficeClassLibrary.Resources;
using AMOfficeDBConnector;
using ERP.Customer;
using Fennotix.AMOffice.Base.Aircraft;
using Fennotix.AMOffice.Base.DeviceAndSerial;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.AMOffice.Forms.Base;
using Fennotix.Base.Iam;
using Xunit;

namespace AMOffice.Tests
{
    /// <summary>
    /// The database amoffice_i12, made by amos dbcreate, with an admin "chief" and a user "pilot".
    /// </summary>
    public class AircraftDatabase
    {
        public const string DBName = "amoffice_i12";
        /// <summary>
        /// The same configuration is later handed to the server process in the daily check, so that
        /// the server uses this database.
        /// </summary>
        public readonly string Config = Programs.Config(("DBName", DBName), ("ServerDirectory", "/nonexistent/amoffice"), ("Port", "51210"));
        public readonly int PilotId;

        /// <summary>
        /// xUnit builds this fixture once for the whole AircraftTests class. The --force option
        /// makes dbcreate replace any earlier copy of the database.
        /// </summary>
        public AircraftDatabase()
        {
            Programs.AmosWithConfig(Config, "dbcreate", "--force");
            Programs.OpenSession(DBName);
            Session.DatabaseConnector.Exec("INSERT INTO amo_user (guid, user_name, is_admin) VALUES (@g, 'chief', true)", Guid.NewGuid());
            // Only the pilot's id is kept, because the permission test adds it to an aircraft's
            // user list.
            PilotId = Session.DatabaseConnector.GetInt("INSERT INTO amo_user (guid, user_name) VALUES (@g, 'pilot')", Guid.NewGuid());
        }
    }

    /// <summary>
    /// Aircraft, positions, maintenance intervals and cover sheets through the library's public
    /// calls, and the server's daily maturity check.
    /// </summary>
    [Collection("Session")]
    public class AircraftTests : IClassFixture<AircraftDatabase>
    {
        readonly AircraftDatabase _Db;

        /// <summary>
        /// xUnit makes a new instance for every test. So every test starts with the database name
        /// reset and with chief as the current user, even when an earlier test switched to pilot.
        /// </summary>
        public AircraftTests(AircraftDatabase db)
        {
            _Db = db;
            DBSession.DatabaseConnector.Database = AircraftDatabase.DBName;
            Assert.True(Session.SetCurrentUser("chief"));
        }

        /// <summary>
        /// Used both for COUNT(*) queries and for reading a single int column of one row.
        /// </summary>
        static int Count(string sql, params object[] args)
        {
            return Session.DatabaseConnector.GetInt(sql, args);
        }

        static Device NewDevice(string name)
        {
            // Every device gets the same type-certificate data, which the import test later
            // expects to find on the imported model.
            Device device = new Device { Name = name, TcdsNo = "EASA.IM.A.1", TcdsRev = 2 };
            device.Save();
            return device;
        }

        static Aircraft Load(int id)
        {
            Aircraft aircraft = new Aircraft();
            aircraft.Load(id);
            return aircraft;
        }

        /// <summary>
        /// An aircraft at 100 h with a customer, an engine folder holding an engine whose 60 h
        /// interval was last done at 60 h (due at 120 h, warned from 110 h), and a yearly measure
        /// last done two years ago (matured).
        /// </summary>
        static Aircraft NewAircraft(string registration, out AircraftPosition engine, out AircraftPosition measure)
        {
            Customer customer = new Customer { FirstName = "Anna", LastName = "Berg", City = "Kiel" };
            customer.Save();
            Aircraft aircraft = new Aircraft { Registration = registration, Customer = customer, IsLimitedEdition = true, IsVisible4AllUsers = false };
            aircraft.OperationTime.Dated = DateTime.Today;
            aircraft.OperationTime.Hours = 100;
            aircraft.CreateAircraftModel("C172");
            AircraftAcquisitionData data = aircraft.GetAcquisitionData(null);
            AircraftPosition folder = new AircraftPosition(-1, data) { Type = 4, Description = "Engine", ParentID = aircraft.Model.Id };
            engine = new AircraftPosition(-1, data) { Type = 2, Description = "Engine 1", DeviceID = NewDevice("O-320").Id, SerialNo = "L-1", ParentID = folder.Id };
            engine.OverallOpTime.Hours = 200;
            MaintenanceInterval hours = engine.AddNewInterval();
            hours.Type = (int)MaintenanceInterval.IntervalTypes.HOURS;
            hours.Interval = 60;
            hours.LastPerformance.Hours = 60;
            measure = new AircraftPosition(-1, data) { Type = 3, Description = "Weighing", ParentID = aircraft.Model.Id };
            MaintenanceInterval years = measure.AddNewInterval();
            years.Type = (int)MaintenanceInterval.IntervalTypes.YEARS;
            years.Interval = 1;
            years.LastPerformance.Dated = DateTime.Today.AddYears(-2);
            foreach (AircraftPosition position in new[] { folder, engine, measure })
            {
                aircraft.ListOfAircraftPosition.AddPosition(position, true);
            }
            // One save of the aircraft writes the customer link, the positions and their
            // intervals; the tests read all of them back through Load.
            aircraft.Save();
            return aircraft;
        }

        [Fact]
        public void CreateReloadChangeOperationTimesAndDelete()
        {
            Aircraft created = NewAircraft("D-EAAA", out _, out _);
            Assert.True(created.Id > 0);

            Aircraft aircraft = Load(created.Id);
            Assert.Equal("D-EAAA", aircraft.Registration);
            // The customer's full name comes back through the aircraft after a reload, showing
            // that the customer link was stored.
            Assert.Equal("Anna Berg", aircraft.ViewCustomerFullName);
            Assert.True(aircraft.IsLimitedEdition);
            Assert.Equal(4, aircraft.ListOfAircraftPosition.Count);
            Assert.Equal("C172", aircraft.ViewModel);
            AircraftPosition engine = aircraft.ListOfAircraftPosition.First(p => p.Description == "Engine 1");
            Assert.Equal("Engine", engine.ParentFolderName);
            Assert.Equal(200, engine.OverallOpTime.Hours);
            // The due point is the last performance plus the interval: 60 h + 60 h = 120 h.
            Assert.Equal("120:00 h", engine.Intervals[0].ViewMaturity);
            // At 100 h only the yearly measure, done two years ago, has matured. The engine is
            // still below its 110 h warning point.
            Assert.Equal((1, 0), (aircraft.CountMaturedPositions, aircraft.CountWarnedPositions));

            Aircraft byGuid = new Aircraft();
            byGuid.Load(created.Guid);
            Aircraft byRegistration = new Aircraft();
            byRegistration.LoadByRegistration("D-EAAA");
            Assert.Equal((created.Id, created.Id), (byGuid.Id, byRegistration.Id));

            // At 112 h the engine is past the 110 h warning point but not yet at its 120 h
            // maturity.
            aircraft.OperationTime.Hours = 112;
            Assert.True(engine.AnyWarningLimitExceeded);
            Assert.False(engine.AnyMaturityExceeded);
            aircraft.OperationTime.Hours = 121;
            Assert.True(engine.AnyMaturityExceeded);
            // The remaining time goes negative: 120 h − 121 h = −1.
            Assert.Equal(-1, engine.Intervals[0].RemainingTime);
            aircraft.Save();

            aircraft = Load(created.Id);
            Assert.Equal(121, aircraft.OperationTime.Hours);
            // After reloading, both the engine and the measure count as matured, and the warned
            // count stays 0. So a matured position is not also counted as warned. The count is
            // stored in the Aircraft row as well.
            Assert.Equal((2, 0), (aircraft.CountMaturedPositions, aircraft.CountWarnedPositions));
            Assert.Equal(2, Count("SELECT CountMaturedPositions FROM Aircraft WHERE id = @id", created.Id));
            // Two revisions follow from the save at 100 h and the one at 121 h.
            Assert.Equal(2, aircraft.GetListOfOpTimeRevision().Count);
            // A new since-AI date is an annual inspection, and its revision says so.
            aircraft.OperationTimeSinceAI.Dated = DateTime.Today;
            aircraft.Save();
            // Index 0 holds the revision of the latest save.
            Assert.True(Load(created.Id).GetListOfOpTimeRevision()[0].WasAnnualInspection);
            // A position without a manual website of its own takes its device's.
            AircraftPosition newEngine = created.ListOfAircraftPosition.First(p => p.Description == "Engine 1");
            Session.DatabaseConnector.Exec("UPDATE Device SET MaintenanceManualWebsite = 'https://manuals.example' WHERE id = @id", newEngine.DeviceID);
            // CorrectAllMaintenanceManuals returns an empty string in this run, and the engine
            // then shows its device's website.
            Assert.Equal("", created.CorrectAllMaintenanceManuals());
            Assert.Equal("https://manuals.example", newEngine.MaintenanceManualWebsite);

            // Deleting the aircraft also removes its positions, its revisions and the engine's
            // intervals, as the four counts show.
            aircraft.Delete();
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Aircraft WHERE id = @id", created.Id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM AircraftPosition WHERE AircraftId = @id", created.Id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM AircraftOpTimeRevision WHERE aircraft_id = @id", created.Id));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM MaintenanceInterval WHERE AircraftPositionId = @id", engine.Id));
        }

        [Fact]
        public void ListAircraftAsUserWithAndWithoutPermission()
        {
            Aircraft permitted = NewAircraft("D-EBBB", out _, out _);
            // D-ECCC is built the same way but never gets the pilot as a user, so it must stay
            // hidden from him.
            NewAircraft("D-ECCC", out _, out _);
            // Not flagged for the limited edition, which is all the licence allows.
            new Aircraft { Registration = "D-EDDD" }.Save();
            // Only D-EBBB lists the pilot as a user, and both helper aircraft are not visible to
            // all users.
            permitted.ListOfUser.Add(_Db.PilotId);
            permitted.Save();

            Assert.True(Session.SetCurrentUser("pilot"));
            ListOfAircraft list = new ListOfAircraft();
            list.Load();
            Assert.True(list.ContainsRegistration("D-EBBB"));
            // The pilot sees the permitted aircraft with its customer data, and not the one he has
            // no permission for.
            Assert.False(list.ContainsRegistration("D-ECCC"));
            Assert.Equal("Anna Berg", list.GetAircraft("D-EBBB").ViewCustomerFullName);

            Assert.True(Session.SetCurrentUser("chief"));
            // With ShowAllAircraft the admin sees both helper aircraft.
            list = new ListOfAircraft { ShowAllAircraft = true };
            list.Load();
            Assert.True(list.ContainsRegistration("D-EBBB") && list.ContainsRegistration("D-ECCC"));
            Assert.False(list.ContainsRegistration("D-EDDD"));
            // The registration dictionary includes D-EDDD, even though the full list leaves it
            // out.
            Dictionary<string, bool> registrations = ListOfAircraft.GetDictionaryOfRegistration();
            Assert.True(registrations.ContainsKey("D-EDDD") && registrations.ContainsKey("D-EBBB"));
        }

        [Fact]
        public void CopyAndMovePositions()
        {
            Aircraft source = NewAircraft("D-EFFF", out AircraftPosition engine, out _);
            // Copies the engine into the same aircraft, directly under the model rather than under
            // the folder.
            source.CopyPositions(source, new List<AircraftPosition> { engine }, source.Model, false, false);
            source.Save();
            source = Load(source.Id);
            List<AircraftPosition> engines = source.ListOfAircraftPosition.Where(p => p.Description == "Engine 1").ToList();
            Assert.Equal(2, engines.Count);
            // The original engine sits under the folder, so the copy is the only one whose parent
            // is the model.
            AircraftPosition copy = engines.Single(p => p.ParentID == source.Model.Id);
            // The copy drops the serial number and keeps one interval, but its last performance
            // starts again at 0 h.
            Assert.Equal("", copy.SerialNo);
            Assert.Single(copy.Intervals);
            Assert.Equal(0, copy.Intervals[0].LastPerformance.Hours);

            Aircraft target = NewAircraft("D-EGGG", out _, out _);
            target.OperationTime.Hours = 150;
            target.Save();
            AircraftPosition moved = source.ListOfAircraftPosition.Single(p => p.SerialNo == "L-1");
            // Moves the original engine, the one with serial L-1, from the source aircraft to the
            // target's model.
            target.MovePositions(source, new List<AircraftPosition> { moved }, target.Model);
            target.Save();

            // The source keeps the position but marks it as demounted.
            Assert.True(Load(source.Id).ListOfAircraftPosition.Single(p => p.SerialNo == "L-1").IsDemounted);
            // The target has its own engine under its folder, so the parent filter picks out the
            // one that was moved.
            AircraftPosition arrived = Load(target.Id).ListOfAircraftPosition.Single(p => p.Type == 2 && p.ParentID == target.Model.Id);
            Assert.Equal(("L-1", false), (arrived.SerialNo, arrived.IsDemounted));
            // The moved interval's last performance becomes the target's current 150 h.
            Assert.Equal(150, arrived.Intervals[0].LastPerformance.Hours);
        }

        [Fact]
        public void ImportFromJsonAndExport()
        {
            NewDevice("PA-28");
            Device engineDevice = NewDevice("O-360");
            // The aircraft entry names a device by its DeviceName. The engine entry has an empty
            // name and names its device by guid instead.
            string json = @"{""ListOfPositions"": {
                ""aircraft"": {""DeviceName"": ""PA-28"", ""Id"": ""aircraft"", ""Manufacturer"": ""Piper"", ""YearOfConstruction"": ""1978"", ""SerialNo"": ""28-7816001"", ""DeviceGuid"": """"},
                ""engine_left_1"": {""DeviceName"": """", ""Id"": ""engine_left_1"", ""Manufacturer"": ""Lycoming"", ""YearOfConstruction"": ""1978"", ""DeviceGuid"": """ + engineDevice.Guid + @"""}}}";
            Aircraft imported = new Aircraft { Registration = "D-EJSN", IsLimitedEdition = true };
            imported.LoadPositionsFromJSON(json, null);
            imported.Save();

            Aircraft aircraft = Load(imported.Id);
            // The model takes its name and serial from the aircraft entry, and its TCDS number
            // from the device made by NewDevice.
            Assert.Equal(("PA-28", "28-7816001", "EASA.IM.A.1"), (aircraft.Model.Model, aircraft.Model.SerialNo, aircraft.Model.TCDSNo));
            AircraftPosition folder = aircraft.ListOfAircraftPosition.Single(p => p.Type == 4);
            AircraftPosition engine = aircraft.ListOfAircraftPosition.Single(p => p.Type == 2);
            Assert.Equal(("Engine Left 1", aircraft.Model.Id), (folder.Description, folder.ParentID));
            // The key engine_left_1 becomes a folder named "Engine Left 1" under the model,
            // holding the engine. The engine gets its device name from the guid, and the ATA
            // number the test asserts.
            Assert.Equal(("O-360", "72-00-00", folder.Id), (engine.Model, engine.ATANo, engine.ParentID));

            List<string> code = aircraft.CreateExportCode();
            Assert.Equal("# Starting export sequence of aircraft", code[0]);
            // Each export line is a table name, the column names and the values, separated by ♠;
            // the items in each list are separated by ♥.
            Assert.Contains(code, l => l.StartsWith("Aircraft♠Registration♥Guid♥") && l.Contains("♠D-EJSN♥" + aircraft.Guid + "♥"));
            Assert.Contains(code, l => l.StartsWith("AircraftPosition♠") && l.Contains("♠" + engine.Description + "♥" + engine.Guid + "♥" + aircraft.Guid + "♥") && l.Contains("♥" + folder.Guid + "♥"));

            // A device name that no device has makes the import throw, with the no-device text in
            // its message.
            Exception error = Assert.Throws<Exception>(() => new Aircraft().LoadPositionsFromJSON(json.Replace("PA-28", "XY-99"), null));
            Assert.Contains(Resources.ImportProgressNoDevice, error.Message);
        }

        [Fact]
        public void ExportHoldsTheOperationTimesAndWarningLimitItsLinesName()
        {
            // Comment lines starting with # are dropped, and each remaining line is split into
            // table name, columns and values.
            List<string[]> rows = Load(NewAircraft("D-EIII", out _, out _).Id).CreateExportCode().Where(l => !l.StartsWith("#")).Select(l => l.Split('♠')).ToList();
            // Maps each table to the first value of each of its rows, the guid.
            ILookup<string, string> exported = rows.ToLookup(r => r[0], r => r[2].Split('♥')[0]);
            // Pairs each column with its value. Because && binds tighter than ||, a column with
            // OpTime or OperationTime in its name is kept only if it also ends in Id.
            List<(string Column, string Guid)> named = rows.SelectMany(r => r[1].Split('♥').Zip(r[2].Split('♥')))
                .Where(c => c.First == "GlobalWarningLimitId" || c.First == "LastPerformanceId" || (c.First.Contains("OpTime") || c.First.Contains("OperationTime")) && c.First.EndsWith("Id", StringComparison.OrdinalIgnoreCase)).ToList();
            // The aircraft's four times and warning limit, three times of each of its four positions, two last performances.
            Assert.Equal(19, named.Count);
            // Each referenced guid must appear as an exported OperationTime or
            // OperationTimeInterval row. Empty guids are excluded, so an empty reference cannot
            // match them.
            Assert.All(named, c => Assert.Contains(c.Guid, exported[c.Column == "GlobalWarningLimitId" ? "OperationTimeInterval" : "OperationTime"].Where(g => g != "")));
        }

        [Fact]
        public void CoverSheetSaveReloadAndCloneWithCurrentTimes()
        {
            Aircraft aircraft = NewAircraft("D-EHHH", out AircraftPosition engine, out AircraftPosition measure);
            FormHeader form = new FormHeader { AircraftId = aircraft.Id, FormTypeId = 3 };
            form.Save();
            FormPositionContainer sheet = new FormPositionContainer(form.Id, aircraft) { Header = "Annual inspection" };
            // Positions are placed at indexes 0, 2 and 3, leaving index 1 empty.
            sheet.AddPosition(engine, 0);
            sheet.AddPosition(measure, 2);
            // A position with no overall operation time can still be saved on the sheet.
            sheet.AddPosition(new AircraftPosition { Description = "Propeller", OverallOpTime = null }, 3);
            sheet.Save();

            FormPositionContainer loaded = new FormPositionContainer(form.Id, aircraft);
            loaded.Load(form.Id);
            Assert.True(FormPositionContainer.HasCoverSheet(form.Id));
            Assert.Equal("Annual inspection", loaded.Header);
            // The empty index 1 reloads as a position with an empty description.
            Assert.Equal(new[] { "Engine 1", "", "Weighing" }, loaded.ListOfPositions.Take(3).Select(p => p.Description));
            // The sheet keeps the engine's time as it was when the sheet was saved.
            Assert.Equal(200, loaded.ListOfPositions[0].OverallOpTime.Hours);

            engine.OverallOpTime.Hours = 250;
            aircraft.Save();
            FormHeader next = new FormHeader { AircraftId = aircraft.Id, FormTypeId = 3 };
            next.Save();
            FormPositionContainer copy = new FormPositionContainer(next.Id, aircraft);
            // Cloning takes the header and positions from the earlier sheet, but reads the
            // engine's current 250 h instead of the stored 200 h.
            copy.CloneWithCurrentOperationTimes(form);
            Assert.Equal("Annual inspection", copy.Header);
            Assert.Equal(250, copy.ListOfPositions[0].OverallOpTime.Hours);
            Assert.Equal("Weighing", copy.ListOfPositions[2].Description);
        }

        [Fact]
        public void DailyMaturityCheckWritesTheCountsOfEveryAircraft()
        {
            Aircraft aircraft = NewAircraft("D-EKKK", out _, out _);
            // Clears the check fields of every aircraft, so any row still NULL has not yet been
            // checked by the server.
            Session.DatabaseConnector.Exec("UPDATE Aircraft SET CountMaturedPositions = NULL, CountWarnedPositions = NULL, LastMaturedPosCheck = NULL");
            using Process server = Process.Start(Programs.StartInfo(Programs.ServerDir, "VallaVo.dll", _Db.Config));
            try
            {
                // Polls every 100 ms, for at most 300 rounds, about 30 s, stopping as soon as
                // every aircraft has a check date.
                for (int i = 0; i < 300 && Count("SELECT COUNT(*) FROM Aircraft WHERE LastMaturedPosCheck IS NULL") > 0; i++)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // Runs even when the wait fails or throws. Kill(true) ends the whole process tree,
                // and WaitForExit makes sure the server is gone before the test asserts.
                server.Kill(true);
                server.WaitForExit();
            }
            Assert.Equal(0, Count("SELECT COUNT(*) FROM Aircraft WHERE LastMaturedPosCheck IS NULL"));
            // At 100 h the server finds the same state as the library: the measure has matured and
            // nothing is warned.
            Assert.Equal(1, Count("SELECT CountMaturedPositions FROM Aircraft WHERE id = @id", aircraft.Id));
            Assert.Equal(0, Count("SELECT CountWarnedPositions FROM Aircraft WHERE id = @id", aircraft.Id));
        }

        [Fact]
        public void MaturityMarginWarningAndCalendar()
        {
            // The test changes now.Hours below, and the interval reads that change through data.
            OperationTime now = new OperationTime { Hours = 100 };
            AircraftAcquisitionData data = new AircraftAcquisitionData(new OperationTimeInterval { Hours = 10 }, 30, now, false, new DateTime(2024, 6, 1));
            MaintenanceInterval interval = new MaintenanceInterval(data, "Engine") { Type = (int)MaintenanceInterval.IntervalTypes.HOURS, Interval = 100 };
            (bool, bool, bool) State() => (interval.MaturityExceeded, interval.MaturityExceededButInMargin, interval.WarningLimitExceeded);

            // With no begin and no last performance, maturity is at 100 h. At 100 h the interval
            // is therefore matured and warned.
            Assert.Equal((true, false, true), State());
            interval.Margin = 5;
            // A 5 h margin moves the limit to 105 h, so 100 h falls within the margin rather than
            // past it.
            Assert.Equal((false, true, true), State());
            // Remaining time counts to the limit including the margin: 105 − 100 = 5.
            Assert.Equal(5, interval.RemainingTime);
            now.Hours = 106;
            Assert.Equal((true, false, true), State());
            // At 89 h neither the maturity nor the warning state is reached.
            now.Hours = 89;
            Assert.Equal((false, false, false), State());
            interval.IntervalBegin = 150;
            // The shown maturity is the begin plus the margin: 150 + 5 = 155 h.
            Assert.Equal("155:00 h", interval.ViewMaturity);
            interval.LastPerformance.Hours = 20;
            // A last performance takes the place of the begin: 20 + 100 + 5 = 125 h.
            Assert.Equal(125, interval.MaturityWithMargin.Hours);
            now.Hours = 200;
            // A performed-and-disabled interval reports no state, even at 200 h.
            interval.PerformedAndDisabled = true;
            Assert.Equal((false, false, false), State());

            MaintenanceInterval calendar = new MaintenanceInterval(data, "Weighing") { Type = (int)MaintenanceInterval.IntervalTypes.MONTHS, Interval = 12 };
            // A calendar interval with no last performance shows no maturity and is not warned.
            Assert.Equal("", calendar.ViewMaturity);
            Assert.False(calendar.WarningLimitExceeded);
            calendar.LastPerformance.Dated = new DateTime(2023, 6, 15);
            Assert.True(calendar.IsDateRelated && calendar.WarningLimitExceeded && !calendar.MaturityExceeded);
            // Done on 2023-06-15 with 12 months, it falls due on 2024-06-15. The acquisition date
            // of 2024-06-01 is 14 days before that, already within the warning window.
            Assert.Equal(14, calendar.RemainingTime);
            data.AcquisitionDate = new DateTime(2024, 6, 15);
            // Reaching the due date itself counts as matured.
            Assert.True(calendar.MaturityExceeded);

            // Only a cycle interval gives the next cycle maturity, even where a date interval falls due first.
            AircraftPosition position = new AircraftPosition(-1, data);
            MaintenanceInterval years = position.AddNewInterval();
            (years.Type, years.Interval, years.LastPerformance.Dated) = ((int)MaintenanceInterval.IntervalTypes.YEARS, 1, new DateTime(2024, 1, 1));
            MaintenanceInterval cycles = position.AddNewInterval();
            (cycles.Type, cycles.Interval) = ((int)MaintenanceInterval.IntervalTypes.CYCLES1, 500);
            // The cycle interval has no last performance, so its next maturity is 0 + 500 cycles.
            Assert.Equal(500, position.NextMaturityByCycles);
        }
    }
}

/*
 * Keeps the aircraft positions listed on a form's cover sheet as a fixed set of ten slots and
 * persists them through the Join_Form_AircraftPosition link table. Load fills the slots from that
 * table, and Save rewrites the link rows from them. Each slot is placed by its stored Position
 * number. Cloning copies another form's slots and refreshes their operation times, serial and part
 * numbers from the positions themselves. Export turns the non-empty slots into guid-based insert
 * lines.
 */
using System;
using System.Collections.Generic;
using Fennotix.Base.Iam;
using Fennotix.AMOffice.Base.Aircraft;
using AMOfficeShared;
using AMOfficeShared.Base.BasicObjects;


namespace Fennotix.AMOffice.Forms.Base
{
    public class FormPositionContainer : BasicObjectExtended
    {
        /// <summary>
        /// Number of slots; valid slot indices are 0 to 9, and Save and Initialize both walk
        /// exactly this many.
        /// </summary>
        const int MAX_NO_OF_LINES = 10;

        readonly Aircraft _aircraft;
        /// <summary>
        /// Form header whose link rows are loaded, saved and deleted; values of zero or below make
        /// Save and Delete do nothing.
        /// </summary>
        readonly int _formHeaderId = -1;
        /// <summary>
        /// Link-row guid per position Id, taken from the first row seen for that Id during load and
        /// reused on export.
        /// </summary>
        readonly Dictionary<int, Guid> _dictGuids = new();

        /// <summary>
        /// Slot list; AddPosition, Save and Export index into it, so it needs its ten entries from
        /// Initialize before those calls.
        /// </summary>
        public List<AircraftPosition> ListOfPositions { get; private set; } = new();
        public string Header { get; set; } = "";

        /// <summary>
        /// With withInit false the slot list stays empty, so AddPosition would index past its end
        /// until the slots are created.
        /// </summary>
        public FormPositionContainer(int formHeaderId, Aircraft aircraft, bool withInit = true)
        {
            _formHeaderId = formHeaderId;
            _aircraft = aircraft;

            if (withInit)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Leaves the aircraft unset and the slot list empty; enough for Delete, which only needs
        /// the header id.
        /// </summary>
        public FormPositionContainer(int formHeaderId)
        {
            _formHeaderId = formHeaderId;
        }

        /// <summary>
        /// Set during load once any link row is found; gates reading the stored cover sheet header.
        /// </summary>
        public bool ExistsCoversheet { get; private set; }

        /// <summary>
        /// Replaces an existing slot rather than inserting, so the list length stays fixed; indices
        /// outside 0 to 9 are ignored silently.
        /// </summary>
        public void AddPosition(AircraftPosition pos, int index)
        {
            if (index < 0 || index >= MAX_NO_OF_LINES)
                return;

            ListOfPositions[index] = pos;
        }

        /// <summary>
        /// Clears a slot by putting a blank position there; Save and Export skip it because its
        /// Description is empty.
        /// </summary>
        public void DeletePosition(int index)
        {
            AddPosition(new AircraftPosition(), index);
        }

        void Initialize()
        {
            // Clearing first keeps the count at exactly ten even when called on an already filled
            // list.
            ListOfPositions.Clear();

            // add 10 empty rows to the list
            for (int i = 0; i <= MAX_NO_OF_LINES - 1; i++)
            {
                ListOfPositions.Add(new AircraftPosition());

            }
        }

        /// <summary>
        /// Negative ids return false without a query; id 0 still queries and counts its rows.
        /// </summary>
        public static bool HasCoverSheet(int formHeaderId)
        {
            if (formHeaderId < 0)
            {
                return false;
            }

            int result = Session.DatabaseConnector.GetInt("SELECT COUNT(Id) FROM Join_Form_AircraftPosition WHERE FormHeaderId = @FormHeaderId", formHeaderId);

            return result > 0;
        }

        protected override void DeleteInternal()
        {
            if (_formHeaderId <= 0)
            {
                return;
            }

            Session.DatabaseConnector.Exec($"DELETE FROM Join_Form_AircraftPosition WHERE FormHeaderId={_formHeaderId}");
        }

        /// <summary>
        /// Ids of zero or below load nothing, so every slot stays empty and ExistsCoversheet stays
        /// false.
        /// </summary>
        protected override void LoadInternal(int Id)
        {
            if (Id <= 0)
            {
                return;
            }

            const string shortQuery = "SELECT AircraftPosition.TreePosition, AircraftPosition.ParentId, AircraftPosition.PositionType, AircraftPosition.DeviceId," +
                    "AircraftPosition.Model, AircraftPosition.Description, AircraftPosition.SerialNo, AircraftPosition.PartNo, AircraftPosition.Manufacturer," +
                    "AircraftPosition.YearOfConstruction, AircraftPosition.TcdsNo, AircraftPosition.TcdsRev, AircraftPosition.ATANo, AircraftPosition.Comment," +
                    "AircraftPosition.DeactivateYearOfConstructionAtADOverview," +
                    "AircraftPosition.DeactivateSerialNoAtADOverview, AircraftPosition.DeactivateOverallOpTimeCalculation," +
                    "AircraftPosition.IsDemounted, AircraftPosition.EditedBy, AircraftPosition.guid," +
                    "AircraftPosition.RemovalOperationTimeID, AircraftPosition.OverallOperationTimeID, AircraftPosition.AircraftId, AircraftPosition.IsSpecialFolder," +
                    "AircraftPosition.MaintenanceManual, AircraftPosition.MaintenanceManualDate, AircraftPosition.MaintenanceManualWebsite," +
                    "AircraftPosition.IgnoreMaturityByCustomerWish, AircraftPosition.CertificateNo, AircraftPosition.HasTotalOperationTime, AircraftPosition.InstallationDate, AircraftPosition.id," +
                    "AircraftPosition.SerialNoPrintout, AircraftPosition.IsImported, AircraftPosition.OpTimeSinceMOId," +
                    "AircraftPosition.ConsiderInADSBOverview, AircraftPosition.ConsiderInWorkReport, AircraftPosition.ConsiderInOperationTimeOverview, AircraftPosition.ConsiderInMMReport," +
                    "AircraftPosition.maintenance_manual_show_on_footer," +
                    "parentPosition.description as parentFolder, parentPosition.atano as parentATANo LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid";
            // Swaps the trailing LEFT JOIN text of the column list for a comma, appends the eight
            // link-table columns, then adds the real FROM clause. Each row therefore ends with
            // Position, guid, dated, hour, minute, landings, SerialNo and PartNo, which the
            // reverse indices below rely on.
            string fullQuery = shortQuery.Replace("LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid", ", ") +
                    "Join_Form_AircraftPosition.Position,Join_Form_AircraftPosition.guid,\r\nJoin_Form_AircraftPosition.dated, Join_Form_AircraftPosition.hour, Join_Form_AircraftPosition.minute, Join_Form_AircraftPosition.landings,\r\nJoin_Form_AircraftPosition.SerialNo, Join_Form_AircraftPosition.PartNo\r\nFROM AircraftPosition LEFT JOIN AircraftPosition as parentPosition ON parentPosition.id = aircraftposition.parentid INNER JOIN Join_Form_AircraftPosition ON Join_Form_AircraftPosition.AircraftPositionId = AircraftPosition.id \r\nWHERE Join_Form_AircraftPosition.FormHeaderId = @id";

            var positions = Session.DatabaseConnector.GetRowsAsStringList(fullQuery, Id);
            foreach (string[] row in positions)
            {
                ExistsCoversheet = true;

                AircraftPosition pos = new();
                // The link-table columns sit after the position columns at the end of the row.
                pos.LoadFromArray(row);
                pos.Aircraft = _aircraft;
                // find this element of the list
                int.TryParse(row[^8], out int currentPosition);
                AddPosition(pos, currentPosition);

                // the Position table stores an Id and a guid
                if (!_dictGuids.ContainsKey(pos.Id))
                {
                    // row[^7] is the link row's guid; a duplicate Id keeps the first guid read.
                    _dictGuids.Add(pos.Id, new Guid(row[^7]));
                }

                // now fill in the position times
                DateTime.TryParse(row[^6], out DateTime dated);
                int.TryParse(row[^5], out int hour);
                int.TryParse(row[^4], out int minute);
                int.TryParse(row[^3], out int landings);

                // Positions without an OverallOpTime keep no recorded times.
                if (pos.OverallOpTime != null)
                {
                    pos.OverallOpTime.Dated = dated;
                    pos.OverallOpTime.Hours = hour;
                    pos.OverallOpTime.Minutes = minute;
                    pos.OverallOpTime.Landings = landings;
                }
            }

            // finally read header
            if (ExistsCoversheet)
            {
                // set header, too
                string coversheetHeader = Session.DatabaseConnector.GetString($"SELECT CoversheetHeader FROM FormHeader WHERE Id={Id}");
                // An empty stored header leaves the current Header in place.
                if (!string.IsNullOrEmpty(coversheetHeader))
                {
                    Header = coversheetHeader;
                }
            }
        }

        /// <summary>
        /// Returns false only for a missing header id; otherwise true, whatever the slots hold.
        /// </summary>
        protected override bool SaveInternal()
        {
            if (_formHeaderId <= 0)
            {
                return false;
            }

            // save header
            if (Header.Length > 0)
            {
                Session.DatabaseConnector.Exec("UPDATE FormHeader SET CoversheetHeader=@CoversheetHeader WHERE id=@id", Header, _formHeaderId);
            }

            // first delete all lines
            Session.DatabaseConnector.Exec($"DELETE FROM Join_Form_AircraftPosition WHERE FormHeaderId={_formHeaderId}");

            // then insert the new ones
            for (int i = 0; i <= MAX_NO_OF_LINES - 1; i++)
            {
                AircraftPosition pos = ListOfPositions[i];
                if (pos == null || pos.Description.Length == 0)
                    continue;

                // The link guid is made fresh by NEWID() in the database, not taken from
                // _dictGuids.
                string SQLstringforInsert = Session.DatabaseHelperSession.ConvertSQLString("INSERT INTO Join_Form_AircraftPosition\r\n" +
                                                                                            "                                                             (FormHeaderId, AircraftPositionId, Position, guid, dated, hour, minute, landings, SerialNo, PartNo)\r\n" +
                                                                                            "                                                              VALUES\r\n" +
                                                                                            "                                                             (@FormHeaderId, @AircraftPositionId, @Position, NEWID(), @dated, @hour, @minute, @landings, @SerialNo, @PartNo)");
                // A position without an OverallOpTime stores its times as NULL.
                _Id = Session.DatabaseConnector.GetInt(SQLstringforInsert,
                _formHeaderId, pos.Id, i, pos.OverallOpTime?.Dated, pos.OverallOpTime?.Hours, pos.OverallOpTime?.Minutes, pos.OverallOpTime?.Landings, pos.SerialNo, pos.PartNo);
            }

            return true;
        }

        /// <summary>
        /// A null header gives an empty list rather than null.
        /// </summary>
        public static ListOfFormHeader ReadFormsWithCoversheet(FormHeader formHeader)
        {
            ListOfFormHeader result = new();

            if (formHeader == null)
            {
                return result;
            }

            result.LoadByAircraftAndCoversheet(formHeader.GetAndLoadAircraft, formHeader.Id, formHeader.FormTypeId); // puts all forms with a cover into ListOfForms

            // Form type 14 additionally gets its MM description fields filled.
            if (formHeader.FormType.Id == 14)
            {
                result.FillMMDescriptionFields();
            }

            return result;
        }

        public void CloneWithCurrentOperationTimes(FormHeader sourceFormHeader)
        {
            if (sourceFormHeader == null)
            {
                return;
            }

            // Built with this form's aircraft, which the copied positions carry.
            FormPositionContainer origin = new(sourceFormHeader.Id, _aircraft);
            origin.Load(sourceFormHeader.Id);

            // remove local entries
            if (ListOfPositions.Count > 0)
            {
                ListOfPositions.Clear();
            }

            // then create empty default entries
            Initialize();

            // file header
            Header = origin.Header;

            int index = -1;
            foreach (AircraftPosition pos in origin.ListOfPositions)
            {
                // Counts every source slot, empty or not, so each copied position keeps its
                // original slot number.
                index++;

                // for all positions
                if (pos == null || pos.Description.Length == 0)
                {
                    continue;
                }

                // load fresh result (refresh operation time!)
                AircraftPosition reloaded = new();
                // A fresh load of the position gives its current times and numbers, in place of
                // those stored on the source form.
                reloaded.Load(pos.Id);
                reloaded.Aircraft = _aircraft;

                // Times are copied only when both objects have an OverallOpTime; otherwise the
                // source form's times stay.
                if (pos.OverallOpTime != null && reloaded.OverallOpTime != null)
                {
                    // only overwrite values from parent class...
                    pos.OverallOpTime.Dated = reloaded.OverallOpTime.Dated;
                    pos.OverallOpTime.Hours = reloaded.OverallOpTime.Hours;
                    pos.OverallOpTime.Minutes = reloaded.OverallOpTime.Minutes;
                    pos.OverallOpTime.Landings = reloaded.OverallOpTime.Landings;
                }

                // then also the position specific serial and part numbers
                pos.SerialNo = reloaded.SerialNo;
                pos.PartNo = reloaded.PartNo;

                // The source object itself goes into this form's slot, carrying the refreshed
                // values.
                AddPosition(pos, index);
            }
        }

        public override List<string> CreateExportCode(object header = null)
        {
            List<string> exportCode = new();
            // the join to formheader
            string strGuidJoinFormHeader = ExportBasicObject.GetGuidByColumnReference("Join_Form_AircraftPosition", "FormHeaderId", _formHeaderId, base.Guid);

            int index = -1;
            foreach (AircraftPosition pos in ListOfPositions)
            {
                index++;

                // The start marker is written at the first slot, before the empty-slot check, so
                // any non-empty slot list yields both markers even when every slot is blank.
                if (index == 0)
                {
                    exportCode.Add("# Starting export sequence of CoverSheet");
                }

                // for all positions
                if (pos == null || pos.Description.Length == 0) // skip empty lines
                {
                    continue;
                }

                string strGuidPosition = ExportBasicObject.GetGuidByColumnReference("Join_Form_AircraftPosition", "AircraftPositionId", pos.Id, base.Guid);

                // extra guid for this tuple
                _dictGuids.TryGetValue(pos.Id, out Guid guid);
                // A position with no guid read at load gets a new guid for this export only; it is
                // not stored in _dictGuids.
                if (guid == Guid.Empty)
                {
                    guid = Guid.NewGuid();
                }

                string table = "Join_Form_AircraftPosition";
                // Fields and values are separated by ♥, and table, fields and values by ♠; the
                // four values follow the order of the field list.
                string fields = "FormHeaderId♥AircraftPositionId♥Position♥guid";
                string values = "@FormHeaderId♥@AircraftPositionId♥@Position♥@guid";

                exportCode.Add(ExportBasicObject.FillExportCodeWithValues(table + "♠" + fields + "♠" + values,
                    strGuidJoinFormHeader, strGuidPosition, index.ToString(), guid.ToEmptyString()));
            }

            if (exportCode.Count > 0)
            {
                exportCode.Add("# End of export sequence of CoverSheet");
            }

            return exportCode;
        }

        public override void InsertInternal()
        {
            // Insert and update both rewrite the full link set and drop SaveInternal's result.
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }
    }
}

using AMOfficeShared.Base.BasicObjects;
using Fennotix.AMOffice.Base.Aircraft;
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Forms.Base
{
    /// <summary>
    /// The type of a form (FormHeader.TypeId).
    /// </summary>
    public class FormType
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// The head of a form filled in for an aircraft (table FormHeader): its type, date, the
    /// aircraft's operation time on it and the header text of its cover sheet.
    /// </summary>
    public class FormHeader : BasicObjectExtended
    {
        #region Fields

        public const string SQL_SELECT_STRING = "SELECT id, AircraftId, IsVisible, TypeId, Guid, referencedid, CoversheetHeader, Dated, OpTimeId FROM FormHeader";

        private Aircraft _Aircraft;

        #endregion

        #region Properties

        public int AircraftId { get; set; }
        public bool IsVisible { get; set; } = true;
        public FormType FormType { get; } = new FormType();
        public int ReferencedId { get; set; }
        public string CoversheetHeader { get; set; } = "";
        public DateTime Dated { get; set; } = DateTime.Now;
        public OperationTime OperationTime { get; set; } = new OperationTime();

        /// <summary>
        /// Text describing the maintenance manual of the aircraft, filled for some form types.
        /// </summary>
        public string MMDescription { get; set; } = "";

        public int FormTypeId
        {
            get { return FormType.Id; }
            set { FormType.Id = value; }
        }

        /// <summary>
        /// The form's aircraft, loaded the first time it is asked for.
        /// </summary>
        public Aircraft GetAndLoadAircraft
        {
            get
            {
                if (_Aircraft == null && AircraftId > 0)
                {
                    _Aircraft = new Aircraft();
                    _Aircraft.Load(AircraftId);
                }
                return _Aircraft;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Takes the form's aircraft where it is already loaded; GetAndLoadAircraft returns it.
        /// </summary>
        internal void SetAircraft(Aircraft aircraft)
        {
            _Aircraft = aircraft;
        }

        #endregion

        #region Database

        protected override void LoadInternal(int id)
        {
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList(SQL_SELECT_STRING + " WHERE id = @id", id);
            if (rows != null && rows.Count > 0)
                LoadFromArray(rows[0]);
        }

        public override void LoadFromArray(string[] r)
        {
            SetId(int.Parse(r[0]));
            int.TryParse(r[1], out int aircraftId);
            AircraftId = aircraftId;
            IsVisible = r[2] != "0";
            int.TryParse(r[3], out int typeId);
            FormTypeId = typeId;
            Guid.TryParse(r[4], out Guid guid);
            Guid = guid;
            int.TryParse(r[5], out int referencedId);
            ReferencedId = referencedId;
            CoversheetHeader = r[6];
            DateTime.TryParse(r[7], out DateTime dated);
            Dated = dated;
            if (int.TryParse(r[8], out int opTimeId) && opTimeId > 0)
                OperationTime.Load(opTimeId);
            _Aircraft = null;
        }

        public override void InsertInternal()
        {
            SaveInternal();
        }

        public override void UpdateInternal()
        {
            SaveInternal();
        }

        protected override bool SaveInternal()
        {
            OperationTime.Save();
            if (Guid == Guid.Empty)
                Guid = Guid.NewGuid();
            object[] values = { AircraftId, IsVisible ? 1 : 0, FormTypeId, Guid, ReferencedId, CoversheetHeader, Dated, OperationTime.Id > 0 ? OperationTime.Id : null };
            if (Id <= 0)
                SetId(Session.DatabaseConnector.GetInt("INSERT INTO FormHeader (AircraftId, IsVisible, TypeId, Guid, referencedid, CoversheetHeader, Dated, OpTimeId) VALUES (@aircraft, @visible, @type, @guid, @ref, @header, @dated, @optime)", values));
            else
                Session.DatabaseConnector.Exec("UPDATE FormHeader SET AircraftId = @aircraft, IsVisible = @visible, TypeId = @type, Guid = @guid, referencedid = @ref, CoversheetHeader = @header, Dated = @dated, OpTimeId = @optime WHERE id = @id", values.Append(Id).ToArray());
            return Id > 0;
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM Join_Form_AircraftPosition WHERE FormHeaderId = @id", Id);
            Session.DatabaseConnector.Exec("DELETE FROM FormHeader WHERE id = @id", Id);
            if (OperationTime.Id > 0)
                OperationTime.Delete();
        }

        #endregion
    }

    /// <summary>
    /// Form heads of an aircraft.
    /// </summary>
    public class ListOfFormHeader : List<FormHeader>
    {
        /// <summary>
        /// The visible forms of the aircraft of that type that have a cover sheet, the given form
        /// among them, newest first. Each form holds the given aircraft, so it is not loaded again
        /// per form.
        /// </summary>
        public void LoadByAircraftAndCoversheet(Aircraft aircraft, int formHeaderId, int formTypeId)
        {
            Clear();
            if (aircraft == null)
                return;
            foreach (string[] r in Session.DatabaseConnector.GetRowsAsStringList(FormHeader.SQL_SELECT_STRING + @" WHERE AircraftId = @aircraft AND TypeId = @type
                AND (IsVisible = 1 OR id = @form) AND id IN (SELECT FormHeaderId FROM Join_Form_AircraftPosition) ORDER BY Dated DESC, id DESC", aircraft.Id, formTypeId, formHeaderId))
            {
                FormHeader header = new FormHeader();
                header.LoadFromArray(r);
                header.SetAircraft(aircraft);
                Add(header);
            }
        }

        /// <summary>
        /// Writes the maintenance manual of each form's aircraft into MMDescription.
        /// </summary>
        public void FillMMDescriptionFields()
        {
            foreach (FormHeader header in this)
            {
                header.MMDescription = header.GetAndLoadAircraft?.GetMMString() ?? string.Empty;
            }
        }
    }
}

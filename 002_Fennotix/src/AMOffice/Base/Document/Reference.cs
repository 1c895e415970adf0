using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// A reference of a document (DocumentID) to another document, named by DocumentName and
    /// Dated; ReferencedID is the id of that document when it is stored, else 0. A row of table
    /// Document_Reference.
    /// </summary>
    public class Reference : BasicObjectExtended
    {
        #region Fields

        public const string DATABASE_TABLE_NAME = "Document_Reference";

        /// <summary>
        /// The reference with the invalid flag and type of the referred document and the name of
        /// the referring one.
        /// </summary>
        public const string SQL_SELECT_STRING = "SELECT Document_Reference.id, Document_Reference.guid, Document_Reference.document_id, Document_Reference.referenced_id, Document_Reference.link_type_id, Document_Reference.document_name, Document_Reference.dated, RefDoc.invalid, Document_Type.shortcut, Document_Type.shortcut_en, ParentDoc.description1, RefDoc.id FROM Document_Reference LEFT JOIN Document RefDoc ON RefDoc.id = Document_Reference.referenced_id LEFT JOIN Document_Type ON Document_Type.id = RefDoc.document_type_id LEFT JOIN Document ParentDoc ON ParentDoc.id = Document_Reference.document_id";

        private int _DocumentID;
        private int _ReferencedID;
        private int _LinkTypeID;
        private string _DocumentName = string.Empty;
        private DateTime _Dated;
        private bool _Invalid;
        private string _Shortcut = string.Empty;
        private string _ShortcutEN = string.Empty;
        private string _ParentDocumentName = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// The referring document.
        /// </summary>
        public int DocumentID
        {
            get { return _DocumentID; }
            set { if (_DocumentID != value) { _DocumentID = value; DataChange(); } }
        }

        /// <summary>
        /// The referred document; 0 while it is not stored.
        /// </summary>
        public int ReferencedID
        {
            get { return _ReferencedID; }
            set { if (_ReferencedID != value) { _ReferencedID = value; DataChange(); } }
        }

        public int LinkTypeID
        {
            get { return _LinkTypeID; }
            set { if (_LinkTypeID != value) { _LinkTypeID = value; DataChange(); } }
        }

        /// <summary>
        /// The name of the referred document.
        /// </summary>
        public string DocumentName
        {
            get { return _DocumentName; }
            set { if (_DocumentName != value) { _DocumentName = value ?? string.Empty; DataChange(); } }
        }

        /// <summary>
        /// The issue date of the referred document.
        /// </summary>
        public DateTime Dated
        {
            get { return _Dated; }
            set { if (_Dated != value) { _Dated = value; DataChange(); } }
        }

        /// <summary>
        /// True when the referred document is invalid (read when loaded).
        /// </summary>
        public bool Invalid
        {
            get { return _Invalid; }
        }

        /// <summary>
        /// The name of the referring document (read when loaded).
        /// </summary>
        public string ParentDocumentName
        {
            get { return _ParentDocumentName; }
        }

        /// <summary>
        /// The type shortcut of the referred document in the session's language.
        /// </summary>
        public string TypeAsString
        {
            get { return Session.Language == AMOfficeShared.Enums.Language.German ? _Shortcut : _ShortcutEN; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The newest valid document that refers to the document referred here, other than the
        /// document named description1, as a reference to it; null when there is none.
        /// </summary>
        public Reference GetLastValidDocument(string description1)
        {
            if (_ReferencedID <= 0)
            {
                return null;
            }
            List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT Document.id, Document.description1, Document.release_date FROM Document_Reference INNER JOIN Document ON Document.id = Document_Reference.document_id WHERE Document_Reference.referenced_id = @referenced_id AND Document.invalid = false AND Document.description1 IS DISTINCT FROM @description1 ORDER BY Document.release_date DESC NULLS LAST, Document.id DESC LIMIT 1",
                _ReferencedID, description1);
            if (rows.Count == 0)
            {
                return null;
            }
            Reference last = new Reference();
            int.TryParse(rows[0][0], out last._ReferencedID);
            last._DocumentID = _DocumentID;
            last._DocumentName = rows[0][1];
            DateTime.TryParse(rows[0][2], out last._Dated);
            return last;
        }

        /// <summary>
        /// Takes one row of SQL_SELECT_STRING.
        /// </summary>
        public override void LoadFromArray(string[] a)
        {
            int.TryParse(a[0], out _Id);
            Guid guid;
            Guid.TryParse(a[1], out guid);
            Guid = guid;
            int.TryParse(a[2], out _DocumentID);
            int.TryParse(a[3], out _ReferencedID);
            int.TryParse(a[4], out _LinkTypeID);
            _DocumentName = a[5];
            DateTime.TryParse(a[6], out _Dated);
            bool.TryParse(a[7], out _Invalid);
            _Shortcut = a[8];
            _ShortcutEN = a[9];
            _ParentDocumentName = a[10];
            _DataChanged = false;
        }

        public override void InsertInternal()
        {
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO Document_Reference (guid, document_id, referenced_id, link_type_id, document_name, dated) VALUES (@guid, @document_id, @referenced_id, @link_type_id, @document_name, @dated)",
                Guid, _DocumentID, _ReferencedID, _LinkTypeID, _DocumentName, _Dated);
            _DataChanged = false;
        }

        public override void UpdateInternal()
        {
            Session.DatabaseConnector.Exec("UPDATE Document_Reference SET document_id = @document_id, referenced_id = @referenced_id, link_type_id = @link_type_id, document_name = @document_name, dated = @dated WHERE id = @id",
                _DocumentID, _ReferencedID, _LinkTypeID, _DocumentName, _Dated, _Id);
            _DataChanged = false;
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM Document_Reference WHERE id = @id", _Id);
        }

        #endregion
    }
}

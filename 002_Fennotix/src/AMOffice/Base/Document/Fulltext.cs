using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// The full text file of a document (e.g. its PDF). A row of table Fulltext; the file's
    /// content is read only when asked for.
    /// </summary>
    public class Fulltext : BasicObjectExtended
    {
        #region Fields

        public const string DATABASE_TABLE_NAME = "Fulltext";

        private int _DocumentId;
        private string _FileName = string.Empty;
        private byte[] _Data;

        #endregion

        #region Constructor

        /// <summary>
        /// Loads the fulltext with the id, with its content when retrieveData is set; an id of 0
        /// or below makes a new one for the document.
        /// </summary>
        public Fulltext(int id, bool retrieveData, int documentId)
        {
            _DocumentId = documentId;
            if (id > 0)
            {
                _Id = id;
                List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT guid, document_id, file_name" + (retrieveData ? ", encode(data, 'base64')" : "") + " FROM Fulltext WHERE id = @id", id);
                if (rows.Count > 0)
                {
                    Guid guid;
                    Guid.TryParse(rows[0][0], out guid);
                    Guid = guid;
                    int.TryParse(rows[0][1], out _DocumentId);
                    _FileName = rows[0][2];
                    if (retrieveData)
                    {
                        _Data = Convert.FromBase64String(rows[0][3]);
                    }
                }
            }
        }

        #endregion

        #region Properties

        public int DocumentId
        {
            get { return _DocumentId; }
            set { _DocumentId = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value ?? string.Empty; }
        }

        /// <summary>
        /// The file's content; null while it is not read.
        /// </summary>
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        #endregion

        #region Methods

        public override void InsertInternal()
        {
            _Id = Session.DatabaseConnector.GetInt("INSERT INTO Fulltext (guid, document_id, file_name, data) VALUES (@guid, @document_id, @file_name, @data)",
                Guid, _DocumentId, _FileName, _Data);
        }

        /// <summary>
        /// Writes the document and file name, and the content when it was read or set.
        /// </summary>
        public override void UpdateInternal()
        {
            Session.DatabaseConnector.Exec("UPDATE Fulltext SET document_id = @document_id, file_name = @file_name WHERE id = @id", _DocumentId, _FileName, _Id);
            if (_Data != null)
            {
                Session.DatabaseConnector.Exec("UPDATE Fulltext SET data = @data WHERE id = @id", _Data, _Id);
            }
        }

        protected override void DeleteInternal()
        {
            Session.DatabaseConnector.Exec("DELETE FROM Fulltext WHERE id = @id", _Id);
        }

        #endregion
    }
}

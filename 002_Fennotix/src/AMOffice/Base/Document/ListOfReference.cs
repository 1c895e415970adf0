using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// The references of a document, or the references of other documents to it.
    /// </summary>
    public class ListOfReference : BasicListObject<Reference>
    {
        #region Properties

        /// <summary>
        /// When set, a loaded reference whose referred document is not stored (any more) reads
        /// ReferencedID 0.
        /// </summary>
        public bool Check4RealReference { get; set; }

        #endregion

        #region Load

        /// <summary>
        /// Loads the references of the document with the id.
        /// </summary>
        protected override void LoadInternal(object identifier = null)
        {
            LoadRows(Session.DatabaseConnector.GetRowsAsStringList(Reference.SQL_SELECT_STRING + " WHERE Document_Reference.document_id = @document_id ORDER BY Document_Reference.id", identifier));
        }

        /// <summary>
        /// Loads the references of other documents to the document: those linked to its id and
        /// those that name it.
        /// </summary>
        public void LoadListOfReferingDocuments(int documentId, string description1)
        {
            LoadRows(Session.DatabaseConnector.GetRowsAsStringList(Reference.SQL_SELECT_STRING + " WHERE (Document_Reference.referenced_id = @referenced_id OR Document_Reference.document_name = @document_name) AND Document_Reference.document_id <> @referenced_id ORDER BY Document_Reference.id", documentId, description1));
        }

        private void LoadRows(List<string[]> rows)
        {
            Clear();
            foreach (string[] row in rows)
            {
                Reference reference = new Reference();
                reference.LoadFromArray(row);
                if (Check4RealReference && row[11].Length == 0)
                {
                    reference.ReferencedID = 0;
                }
                Add(reference);
            }
        }

        #endregion
    }
}

using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// A list of documents, e.g. those an ADSB overview shows.
    /// </summary>
    public class ListOfDocument : BasicListObject<Document>
    {
        /// <summary>
        /// Loads the valid documents of the types that apply to one of the devices (the devices
        /// of an ADSB overview). The condition is empty or begins with "And". The query's first
        /// column is the distinct document id; the rest is the row Document.LoadFromArray reads.
        /// </summary>
        public void LoadADSBOverview(IEnumerable<int> deviceIds, IEnumerable<int> documentTypeIds, string condition = "")
        {
            Clear();
            string sql = string.Format(Document.SQL_SELECT_STRING_ADSBOVERVIEW, string.Join(",", deviceIds), string.Join(",", documentTypeIds), condition);
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList(sql))
            {
                Document document = new Document();
                document.LoadFromADSBArray(row.Skip(1).ToArray());
                Add(document);
            }
        }
    }
}

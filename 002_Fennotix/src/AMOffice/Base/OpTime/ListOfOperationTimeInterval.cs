using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// A list of operation time intervals; the server keeps the ones it served in one.
    /// </summary>
    public class ListOfOperationTimeInterval : BasicListObject<OperationTimeInterval>
    {
        /// <summary>
        /// Loads every row of table OperationTimeInterval.
        /// </summary>
        protected override void LoadInternal(object identifier = null)
        {
            Clear();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList(OperationTimeInterval.SQL_SELECT_STRING + " ORDER BY id"))
            {
                OperationTimeInterval interval = new OperationTimeInterval();
                interval.LoadFromArray(row);
                Add(interval);
            }
        }
    }
}

using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// A list of operation times; the server keeps the ones it served in one.
    /// </summary>
    public class ListOfOperationTime : BasicListObject<OperationTime>
    {
        /// <summary>
        /// Loads every row of table OperationTime.
        /// </summary>
        protected override void LoadInternal(object identifier = null)
        {
            Clear();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList(OperationTime.SQL_SELECT_STRING + " ORDER BY id"))
            {
                OperationTime opTime = new OperationTime();
                opTime.LoadFromArray(row);
                Add(opTime);
            }
        }
    }
}

using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Iam;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// The stamps of a day. Via rpc.
    /// </summary>
    public class ListOfStamps : BasicListObject<ClientStamp>
    {
        #region Loading

        /// <summary>
        /// Replaces the list with the stamps the server holds for the day.
        /// </summary>
        public void LoadByDay(Guid dayId)
        {
            Clear();
            AddRange(Session.NetworkClient.GetStampsByDay(dayId));
        }

        #endregion
    }
}

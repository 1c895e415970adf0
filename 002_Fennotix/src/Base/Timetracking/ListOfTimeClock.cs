/*
 * Fills a list with the time clocks that Session.NetworkClient returns, wrapping each one in a
 * ClientTimeClock. Nothing is fetched unless the constructor is given true.
 */
using AMOfficeShared.Base.BasicObjects;

using Fennotix.Base.Iam;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// The time clocks. Via rpc.
    /// </summary>
    public class ListOfTimeClock : BasicListObject<ClientTimeClock>
    {
        #region CTORs

        public ListOfTimeClock(bool Load = false)
            : base()
        {
            if (Load)
            {
                LoadInternal(null);
            }
        }

        #endregion

        #region Loading

        protected override void LoadInternal(object identifier = null)
        {
            // The identifier is ignored; every clock returned is appended, and nothing already in
            // the list is cleared.
            foreach (VallaVo.TimeClock timeClock in Session.NetworkClient.GetTimeClocks())
            {
                base.Add(new ClientTimeClock(timeClock));
            }
        }

        #endregion
    }
}

using AMOfficeShared.Base.BasicObjects;
using static AMOfficeShared.Logging;

using Fennotix.Base.Iam;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// Encapsulates a list of ClientCustomHolidays. Via rpc.
    /// </summary>
    public class ListOfCustomHoliday: BasicListObject<ClientCustomHoliday>
    {
        #region CTORs
        public ListOfCustomHoliday(bool Load = false) 
            : base()
        {
            // The list stays empty unless Load is true.
            if(Load)
            {
                LoadInternal(null);
            }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Executes the LoadInternal which internally does rpc calls
        /// </summary>
        /// <param name="identifier"></param>
        protected override void LoadInternal(object identifier = null)
        {
            // Returns an empty list when there is no network client; a failing rpc call is not
            // caught here and reaches the caller.
            if (Session.NetworkClient == null)
            {
                return;
            }

            foreach (VallaVo.CustomHoliday holiday in Session.NetworkClient.GetCustomHolidays())
            {
                base.Add(new ClientCustomHoliday(holiday));
            }
        }
        #endregion
    }
}

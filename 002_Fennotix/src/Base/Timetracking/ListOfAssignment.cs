/*
 * Loads every assignment from the server into a list of ClientAssignment objects as soon as the
 * list is constructed.
 */
using AMOfficeShared.Base.BasicObjects;
using static AMOfficeShared.Logging;

using Fennotix.Base.Iam;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// Encapsulates a list of ClientAssignments. Via rpc.
    /// </summary>
    public class ListOfAssignment: BasicListObject<ClientAssignment>
    {   
        #region CTORs
        public ListOfAssignment()
            : base()
        {
            // Loading runs in the constructor, so every new instance makes a server call.
            LoadInternal(null);
        }
        #endregion

        #region Loading
        /// <summary>
        /// Executes the LoadInternal which internally does rpc calls
        /// </summary>
        /// <param name="identifier"></param>
        protected override void LoadInternal(object identifier = null)
        {
            try
            {
                var assignments = Session.NetworkClient.GetAssignments();

                foreach (VallaVo.Assignment assignment in assignments)
                {
                    base.Add(new ClientAssignment(assignment));
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and assignments added before it stay in the
                // list, so a caller may get a partial or empty list without an exception.
                AMOLogger.Error($"Timetracking: {ex.Message}");
            }
        }
        #endregion
    }
}

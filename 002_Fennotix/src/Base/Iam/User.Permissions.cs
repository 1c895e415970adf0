namespace Fennotix.Base.Iam
{
    /// <summary>
    /// What a user may do: an admin may do everything; others have the permissions of table
    /// user_permission and the aircraft of table join_user_aircraft.
    /// </summary>
    public partial class User
    {
        #region Permissions

        public bool IsAdmin
        {
            get { return Session.DatabaseConnector.GetString("SELECT is_admin FROM amo_user WHERE id = @id", Id) == bool.TrueString; }
        }

        /// <summary>
        /// True when the user may work on the aircraft.
        /// </summary>
        public bool HasPermission4Aircraft(int aircraftId)
        {
            return IsAdmin || Session.DatabaseConnector.GetInt("SELECT COUNT(id) FROM join_user_aircraft WHERE user_id = @user AND aircraft_id = @aircraft", Id, aircraftId) > 0;
        }

        /// <summary>
        /// True when the user has the permission with the key (e.g. "AIRCRAFT_DELETEPOS").
        /// </summary>
        public bool HasPermission(string key)
        {
            return IsAdmin || Session.DatabaseConnector.GetInt("SELECT COUNT(id) FROM user_permission WHERE user_id = @user AND permission = @key", Id, key) > 0;
        }

        #endregion
    }
}

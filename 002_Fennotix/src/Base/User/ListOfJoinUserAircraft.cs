using Fennotix.Base.Iam;

namespace Fennotix.Base.User
{
    /// <summary>
    /// The ids of the users permitted to work on one aircraft (table join_user_aircraft).
    /// </summary>
    public class ListOfJoinUserAircraft : List<int>
    {
        public void LoadUser4Aircraft(int aircraftId)
        {
            Clear();
            AddRange(Session.DatabaseConnector.GetRowsAsStringList("SELECT user_id FROM join_user_aircraft WHERE aircraft_id = @aircraft ORDER BY user_id", aircraftId).Select(r => int.Parse(r[0])));
        }

        /// <summary>
        /// Replaces the stored permissions of the aircraft with these users.
        /// </summary>
        public void Save4Aircraft(int aircraftId)
        {
            if (aircraftId <= 0)
                return;
            Delete4Aircraft(aircraftId);
            foreach (int userId in this.Distinct())
            {
                Session.DatabaseConnector.Exec("INSERT INTO join_user_aircraft (user_id, aircraft_id) VALUES (@user, @aircraft)", userId, aircraftId);
            }
        }

        public static void Delete4Aircraft(int aircraftId)
        {
            Session.DatabaseConnector.Exec("DELETE FROM join_user_aircraft WHERE aircraft_id = @aircraft", aircraftId);
        }
    }
}

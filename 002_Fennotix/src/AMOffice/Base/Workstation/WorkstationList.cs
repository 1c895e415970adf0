using AMOfficeDBConnector;

namespace Fennotix.AMOffice.Base.Workstation
{
    /// <summary>
    /// The workstations registered with the server. A registered workstation is locked in the
    /// table workstation as well, so its lock outlives a stopped service (amos
    /// unlock_all_workstations clears it then).
    /// </summary>
    public class WorkstationList
    {
        #region Fields

        private readonly List<string> _Names = new List<string>();

        #endregion

        #region Properties

        /// <summary>
        /// The names of the registered workstations, in the order they registered.
        /// </summary>
        public List<string> Names
        {
            get
            {
                lock (_Names)
                {
                    return new List<string>(_Names);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers the workstation and locks it in the database; a workstation not stored yet
        /// is added there.
        /// </summary>
        public void Register(string name)
        {
            lock (_Names)
            {
                if (DBSession.DatabaseConnector.Exec("UPDATE workstation SET is_locked = true WHERE name = @name", name) == 0)
                {
                    DBSession.DatabaseConnector.Exec("INSERT INTO workstation (name, is_locked) VALUES (@name, true)", name);
                }
                if (!_Names.Contains(name))
                {
                    _Names.Add(name);
                }
            }
        }

        /// <summary>
        /// Removes the workstation from the list and unlocks it in the database.
        /// </summary>
        public void Unregister(string name)
        {
            lock (_Names)
            {
                DBSession.DatabaseConnector.Exec("UPDATE workstation SET is_locked = false WHERE name = @name", name);
                _Names.Remove(name);
            }
        }

        /// <summary>
        /// Unlocks every workstation in the database and empties the list. Returns the names of
        /// the workstations that were locked.
        /// </summary>
        public List<string> UnlockAll()
        {
            lock (_Names)
            {
                List<string[]> unlocked = DBSession.DatabaseConnector.GetRowsAsStringList("UPDATE workstation SET is_locked = false WHERE is_locked RETURNING name");
                _Names.Clear();
                return unlocked.Select(row => row[0]).ToList();
            }
        }

        #endregion
    }
}

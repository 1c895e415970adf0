using Fennotix.Base.Iam;

using grpc = VallaVo;

namespace Fennotix.Base.Timetracking
{
    /// <summary>
    /// An employee of the time tracking as the server sends it. Its name is the one of the user
    /// it links to (PritevikUserId).
    /// </summary>
    public class ClientEmployee
    {
        #region Fields

        private readonly grpc.Employee _Employee;
        private string _NameString;

        #endregion

        #region Constructor

        public ClientEmployee(grpc.Employee employee)
        {
            _Employee = employee;
        }

        #endregion

        #region Properties

        public Guid Guid
        {
            get { return Guid.Parse(_Employee.Guid); }
        }

        /// <summary>
        /// The employee's work-time model; Guid.Empty when none is set.
        /// </summary>
        public Guid WorkTimeModelId
        {
            get { return Guid.TryParse(_Employee.WorkTimeModelId, out Guid id) ? id : Guid.Empty; }
        }

        /// <summary>
        /// First and last name of the linked user, its login name when both are empty, or "".
        /// Asked of the server on first use only, so a list of employees costs no call per user.
        /// </summary>
        public string NameString
        {
            get
            {
                if (_NameString == null)
                {
                    string name = string.Empty;
                    if (Guid.TryParse(_Employee.PritevikUserId, out Guid userId))
                    {
                        grpc.GetUserByGuidResponse user = Session.NetworkClient.GetUser(userId);
                        name = (user.FirstName + " " + user.LastName).Trim();
                        if (name.Length == 0)
                        {
                            name = user.UserName;
                        }
                    }
                    _NameString = name;
                }
                return _NameString;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The employee of the guid from the server, or null.
        /// </summary>
        public static ClientEmployee GetByGuid(Guid guid)
        {
            grpc.Employee employee = Session.NetworkClient.GetEmployee(guid);
            return employee == null ? null : new ClientEmployee(employee);
        }

        /// <summary>
        /// Changes the remaining vacation days and writes the employee: with overwrite the days are
        /// the new count, otherwise they are added to it (-1 takes one day, 1 gives it back).
        /// </summary>
        public void SetRemainingVacations(bool overwrite, int days)
        {
            _Employee.VacDays = overwrite ? days : _Employee.VacDays + days;
            Session.NetworkClient.WriteEmployee(_Employee);
        }

        #endregion
    }
}

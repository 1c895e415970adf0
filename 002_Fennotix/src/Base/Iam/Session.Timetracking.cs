using AMOfficeShared;

using Fennotix.Base.Timetracking;

namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The session's connection to the server and the time-tracking base data read through it.
    /// </summary>
    public static partial class Session
    {
        #region Fields

        private static NetworkClient _NetworkClient;

        #endregion

        #region Properties

        /// <summary>
        /// The client of the server the settings file names; made on first use, null while the
        /// settings file can't be read.
        /// </summary>
        public static NetworkClient NetworkClient
        {
            get
            {
                if (_NetworkClient == null && AMOfficeServerConfiguration.IsReadable())
                {
                    _NetworkClient = new NetworkClient(new AMOfficeServerConfiguration(false));
                }
                return _NetworkClient;
            }
            set { _NetworkClient = value; }
        }

        #endregion

        #region Time tracking lists

        /// <summary>
        /// The day types as the server holds them now.
        /// </summary>
        public static List<ClientDayType> GetListOfDayType()
        {
            return NetworkClient.GetDayTypes().Select(t => new ClientDayType(t)).ToList();
        }

        /// <summary>
        /// The employees as the server holds them now, with their users' names.
        /// </summary>
        public static List<ClientEmployee> GetListOfEmployee()
        {
            return NetworkClient.GetEmployees().Select(e => new ClientEmployee(e)).ToList();
        }

        /// <summary>
        /// The work-time models as the server holds them now.
        /// </summary>
        public static List<ClientWorkTimeModel> GetListOfWorkTimeModel()
        {
            return NetworkClient.GetWorkTimeModels().Select(m => new ClientWorkTimeModel(m)).ToList();
        }

        #endregion
    }
}

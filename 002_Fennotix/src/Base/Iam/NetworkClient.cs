using AMOfficeShared;

using Fennotix.Base.Timetracking;

using Google.Protobuf.WellKnownTypes;

using Grpc.Core;

using grpc = VallaVo;

namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The program's connection to the AMOffice server (Session.NetworkClient). Every call goes
    /// through the generated client of AMOgRPCService; a failing call throws its RpcException.
    /// Writes and deletes answer the server's success flag.
    /// </summary>
    public class NetworkClient
    {
        #region Fields

        private readonly Channel _Channel;
        private readonly grpc.AMOgRPCService.AMOgRPCServiceClient _Client;

        #endregion

        #region Constructor

        /// <summary>
        /// A client of the server at host and port.
        /// </summary>
        public NetworkClient(string host, int port)
        {
            _Channel = new Channel(host, port, ChannelCredentials.Insecure);
            _Client = new grpc.AMOgRPCService.AMOgRPCServiceClient(_Channel);
        }

        /// <summary>
        /// A client of the server the settings name: ServerHost and Port.
        /// </summary>
        public NetworkClient(AMOfficeServerConfiguration config)
            : this(config.ServerHost, config.Port)
        {
        }

        #endregion

        #region Assignments and holidays

        public IEnumerable<grpc.Assignment> GetAssignments()
        {
            return _Client.GetAllAssignments(new Empty()).Assignments;
        }

        public IEnumerable<grpc.CustomHoliday> GetCustomHolidays()
        {
            return _Client.GetAllCustomHolidays(new Empty()).CustomHolidays;
        }

        #endregion

        #region Settings, time clocks and work-time models

        public IList<grpc.SystemSettings> GetSystemSettings()
        {
            return _Client.GetSystemSettings(new Empty()).SystemSettings;
        }

        public bool WriteSettings(grpc.SystemSettings settings)
        {
            return _Client.WriteSettings(settings).Success;
        }

        /// <summary>
        /// The time clocks as the server sends them (their ids as strings).
        /// </summary>
        public IEnumerable<grpc.TimeClock> GetTimeClocks()
        {
            return _Client.GetAllTimeClocks(new Empty()).TimeClocks;
        }

        public bool WriteTimeClock(grpc.TimeClock timeClock)
        {
            return _Client.WriteTimeClock(timeClock).Success;
        }

        public bool DeleteTimeClock(Guid guid)
        {
            return _Client.DeleteTimeClock(ToRequest(guid)).Success;
        }

        public IEnumerable<grpc.WorkTimeModel> GetWorkTimeModels()
        {
            return _Client.GetAllWorkTimeModels(new Empty()).WorkTimeModels;
        }

        public bool WriteWorkTimeModel(grpc.WorkTimeModel workTimeModel)
        {
            return _Client.WriteWorkTimeModel(workTimeModel).Success;
        }

        public bool DeleteWorkTimeModel(Guid guid)
        {
            return _Client.DeleteWorkTimeModel(ToRequest(guid)).Success;
        }

        public IEnumerable<grpc.DayType> GetDayTypes()
        {
            return _Client.GetAllDayTypes(new Empty()).DayTypes;
        }

        #endregion

        #region Employees

        public IEnumerable<grpc.Employee> GetEmployees()
        {
            return _Client.GetAllEmployees(new Empty()).Employees;
        }

        /// <summary>
        /// The employee of the guid, or null when there is none.
        /// </summary>
        public grpc.Employee GetEmployee(Guid guid)
        {
            grpc.Employee employee = _Client.GetEmployee(ToRequest(guid)).Employee;
            return string.IsNullOrEmpty(employee?.Guid) ? null : employee;
        }

        public bool WriteEmployee(grpc.Employee employee)
        {
            return _Client.WriteEmployee(new grpc.EmployeeRequest { Employee = employee }).Success;
        }

        /// <summary>
        /// The user an employee links to; its fields are empty for an unknown user.
        /// </summary>
        public grpc.GetUserByGuidResponse GetUser(Guid guid)
        {
            return _Client.GetUserByGuid(ToRequest(guid));
        }

        #endregion

        #region Days and stamps

        /// <summary>
        /// The employee's day of the date's calendar date, or null. Days are stored at midnight
        /// UTC of their date, so the local date is sent that way.
        /// </summary>
        public ClientDay GetDay(Guid employeeId, DateTime date)
        {
            grpc.GuidAndTimestampRequest request = new grpc.GuidAndTimestampRequest
            {
                Guid = employeeId.ToString(),
                Timestamp = ProtoHelper.GetTimestamp(date.Date),
            };
            return ToClientDay(_Client.GetDayByEmployeeAndDate(request).Day);
        }

        /// <summary>
        /// The day of the guid, without its stamps, or null.
        /// </summary>
        public ClientDay GetDay(Guid dayId)
        {
            return ToClientDay(_Client.GetDayByGuid(ToRequest(dayId)).Day);
        }

        public bool WriteDay(grpc.Day day)
        {
            return _Client.WriteDay(day).Success;
        }

        public bool DeleteDay(Guid guid)
        {
            return _Client.DeleteDay(ToRequest(guid)).Success;
        }

        /// <summary>
        /// The stamp of the guid, or null.
        /// </summary>
        public ClientStamp GetStamp(Guid guid)
        {
            grpc.Stamp stamp = _Client.GetStamp(ToRequest(guid)).Stamp;
            return string.IsNullOrEmpty(stamp?.Guid) ? null : new ClientStamp(stamp);
        }

        public IEnumerable<ClientStamp> GetStampsByDay(Guid dayId)
        {
            return _Client.GetStampsByDay(ToRequest(dayId)).Stamps.Select(s => new ClientStamp(s)).ToList();
        }

        public bool WriteStamp(grpc.Stamp stamp)
        {
            return _Client.WriteStamp(stamp).Success;
        }

        public bool DeleteStamp(Guid guid)
        {
            return _Client.DeleteStamp(ToRequest(guid)).Success;
        }

        #endregion

        #region Helpers

        private static grpc.GuidRequest ToRequest(Guid guid)
        {
            return new grpc.GuidRequest { Guid = guid.ToString() };
        }

        private static ClientDay ToClientDay(grpc.Day day)
        {
            return string.IsNullOrEmpty(day?.Guid) ? null : new ClientDay(day);
        }

        #endregion
    }
}

using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using AMOfficeShared;
using Fennotix.Service;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// The licence calls. Each asks the vendor's licence server (POST WebserviceUrl/license/...,
    /// with the customer number of the settings and the server's hardware id); only what it
    /// grants is granted. A refusal reaches a call that answers Empty as PermissionDenied with the
    /// licence server's text, an unreachable licence server as Unavailable.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        /// <summary>
        /// The status CheckLicenseKeyStatus answers for a key the licence server accepts.
        /// </summary>
        public const int LICENSE_KEY_VALID = 0;

        /// <summary>
        /// The status CheckLicenseKeyStatus answers for a key the licence server refuses.
        /// </summary>
        public const int LICENSE_KEY_INVALID = 1;

        #endregion

        #region Properties

        /// <summary>
        /// The hardware id of this machine: its machine id, else its name.
        /// </summary>
        public static string HardwareId
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }

        #endregion

        #region Server licence

        public override async Task<IsCommercialVersionResponse> IsCommercialVersion(Empty request, ServerCallContext context)
        {
            (StatusCode status, _) = await AskLicenceServer("commercial");
            return new IsCommercialVersionResponse { IsCommercialVersion = status == StatusCode.OK };
        }

        /// <summary>
        /// Registers this machine's hardware id for the licence. Once the licence server accepts
        /// it, the hardware id is new (Globals.NewHardwareID).
        /// </summary>
        public override async Task<SetServerHwidResponse> SetServerHwid(Empty request, ServerCallContext context)
        {
            (StatusCode status, string answer) = await AskLicenceServer("hwid");
            Logging.AMOLogger?.Info("Hardware id {0}: {1}", HardwareId, answer);
            if (status == StatusCode.OK)
            {
                Globals.NewHardwareID = true;
            }
            return new SetServerHwidResponse { Success = status == StatusCode.OK, Hwid = HardwareId };
        }

        public override async Task<Empty> LicenseAgreementHasBeenAccepted(Empty request, ServerCallContext context)
        {
            await ThrowUnlessGranted("agreement");
            return new Empty();
        }

        /// <summary>
        /// The licence is locked unless the licence server says it is not.
        /// </summary>
        public override async Task<CheckLicenseIsLockedResponse> CheckLicenseIsLocked(Empty request, ServerCallContext context)
        {
            (StatusCode status, _) = await AskLicenceServer("locked");
            return new CheckLicenseIsLockedResponse { IsLocked = status != StatusCode.OK };
        }

        /// <summary>
        /// Valid when the licence server accepts the key, else invalid; the message is the
        /// licence server's text.
        /// </summary>
        public override async Task<CheckLicenseKeyStatusResponse> CheckLicenseKeyStatus(CheckLicenseKeyStatusRequest request, ServerCallContext context)
        {
            (StatusCode status, string answer) = await AskLicenceServer("status", ("licenseKey", request.LicenseKey));
            return new CheckLicenseKeyStatusResponse { Status = status == StatusCode.OK ? LICENSE_KEY_VALID : LICENSE_KEY_INVALID, Message = answer };
        }

        /// <summary>
        /// The licence as the licence server describes it (form-encoded: licenseKey, amoUsers,
        /// whSalesUsers, timeTrackingUsers, expiryDate). When it refuses, only the customer number
        /// of the settings is known and no seat is licensed.
        /// </summary>
        public override async Task<GetLicenseInformationResponse> GetLicenseInformation(Empty request, ServerCallContext context)
        {
            (StatusCode status, string answer) = await AskLicenceServer("information");
            GetLicenseInformationResponse response = new GetLicenseInformationResponse { CustomerNo = Globals.ServerConfig.CustomerNo };
            if (status == StatusCode.OK)
            {
                NameValueCollection values = HttpUtility.ParseQueryString(answer);
                response.LicenseKey = values["licenseKey"] ?? "";
                response.AMOUsers = int.Parse(values["amoUsers"] ?? "0");
                response.WHSalesUsers = int.Parse(values["whSalesUsers"] ?? "0");
                response.TimeTrackingUsers = int.Parse(values["timeTrackingUsers"] ?? "0");
                if (values["expiryDate"] is string expiry)
                {
                    response.ExpiryDate = Timestamp.FromDateTime(DateTime.Parse(expiry, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal));
                }
            }
            return response;
        }

        #endregion

        #region User licences

        public override Task<IsLicenseAvailable4UserResponse> IsLicenseAvailable4WHSalesUser(Empty request, ServerCallContext context)
        {
            return IsLicenseAvailable("WHSalesUser");
        }

        public override Task<Empty> ReserveLicense4WHSalesUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("reserve", "WHSalesUser", request);
        }

        public override Task<Empty> ReleaseLicense4WHSalesUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("release", "WHSalesUser", request);
        }

        public override Task<IsLicenseAvailable4UserResponse> IsLicenseAvailable4AMOUser(Empty request, ServerCallContext context)
        {
            return IsLicenseAvailable("AMOUser");
        }

        public override Task<Empty> ReserveLicense4AMOUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("reserve", "AMOUser", request);
        }

        public override Task<Empty> ReleaseLicense4AMOUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("release", "AMOUser", request);
        }

        public override Task<IsLicenseAvailable4UserResponse> IsLicenseAvailable4TimeTrackingUser(Empty request, ServerCallContext context)
        {
            return IsLicenseAvailable("TimeTrackingUser");
        }

        public override Task<Empty> ReserveLicense4TimeTrackingUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("reserve", "TimeTrackingUser", request);
        }

        public override Task<Empty> ReleaseLicense4TimeTrackingUser(LicenseRequest request, ServerCallContext context)
        {
            return ChangeLicense("release", "TimeTrackingUser", request);
        }

        /// <summary>
        /// True when the licence server has a free seat of the user kind.
        /// </summary>
        private static async Task<IsLicenseAvailable4UserResponse> IsLicenseAvailable(string kind)
        {
            (StatusCode status, _) = await AskLicenceServer("available", ("kind", kind));
            return new IsLicenseAvailable4UserResponse { Available = status == StatusCode.OK };
        }

        /// <summary>
        /// Reserves or releases a seat of the user kind for the user on the computer.
        /// </summary>
        private static async Task<Empty> ChangeLicense(string action, string kind, LicenseRequest request)
        {
            await ThrowUnlessGranted(action, ("kind", kind), ("userId", request.UserID.ToString(CultureInfo.InvariantCulture)), ("computer", request.Computer));
            return new Empty();
        }

        #endregion

        #region Licence server

        /// <summary>
        /// Posts the request to the licence server. Returns OK with its answer when it grants the
        /// request, PermissionDenied with its answer when it refuses, Unavailable with the error
        /// when it cannot be reached.
        /// </summary>
        private static async Task<(StatusCode Status, string Answer)> AskLicenceServer(string action, params (string Key, string Value)[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "customerNo", Globals.ServerConfig.CustomerNo },
                { "hwid", HardwareId }
            };
            foreach ((string key, string value) in fields)
            {
                form[key] = value;
            }
            try
            {
                // A client of its own for each request, as amos setlicense has: a licence server
                // that closes its connection after answering (as the stand-in does) would
                // otherwise end a later request on the pooled connection early.
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = await client.PostAsync(Globals.ServerConfig.WebserviceUrl.TrimEnd('/') + "/license/" + action, new FormUrlEncodedContent(form)))
                {
                    string answer = (await response.Content.ReadAsStringAsync()).Trim();
                    if (response.IsSuccessStatusCode)
                    {
                        return (StatusCode.OK, answer);
                    }
                    return (StatusCode.PermissionDenied, answer.Length > 0 ? answer : "The licence server answered " + (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (HttpRequestException e)
            {
                return (StatusCode.Unavailable, GlobalFunctions.GetCompleteExceptionMessage(e));
            }
        }

        private static async Task ThrowUnlessGranted(string action, params (string Key, string Value)[] fields)
        {
            (StatusCode status, string answer) = await AskLicenceServer(action, fields);
            if (status != StatusCode.OK)
            {
                throw new RpcException(new Status(status, answer));
            }
        }

        #endregion
    }
}

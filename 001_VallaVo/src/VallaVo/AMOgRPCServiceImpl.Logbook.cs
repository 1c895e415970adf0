using System.Net;
using Fennotix.Service;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// The online logbook, a part of the vendor web server (WebserviceUrl): its aircraft with their
    /// operation times, and their issues. Each request names the customer of the settings
    /// (CustomerNo); the web server answers in the JSON form of the messages.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Fields

        private static readonly HttpClient _LogbookClient = new HttpClient();
        private static readonly JsonParser _LogbookParser = new JsonParser(JsonParser.Settings.Default.WithIgnoreUnknownFields(true));

        #endregion

        #region Online logbook

        /// <summary>
        /// Every aircraft of the online logbook.
        /// </summary>
        public override Task<RetrieveAllAircraftsResponse> RetrieveAllAircrafts(RetrieveAllAircraftsRequest request, ServerCallContext context)
        {
            return GetFromLogbook<RetrieveAllAircraftsResponse>("aircraft");
        }

        /// <summary>
        /// One aircraft of the online logbook; an unknown id fails with NotFound.
        /// </summary>
        public override async Task<RetrieveSingleAircraftResponse> RetrieveSingleAircraft(RetrieveSingleAircraftRequest request, ServerCallContext context)
        {
            return new RetrieveSingleAircraftResponse { Aircraft = await GetFromLogbook<SyncAircraft>("aircraft/" + request.OnlineAircraftId) };
        }

        /// <summary>
        /// Whether the customer of the settings has an online logbook.
        /// </summary>
        public override Task<IsLogbookCustomerResponse> IsLogbookCustomer(Empty request, ServerCallContext context)
        {
            return GetFromLogbook<IsLogbookCustomerResponse>("customer");
        }

        /// <summary>
        /// The issues the online logbook holds for the aircraft.
        /// </summary>
        public override Task<RetrieveIssuesByAicraftResponse> RetrieveIssuesByAicraft(RetrieveIssuesByAicraftRequest request, ServerCallContext context)
        {
            return GetFromLogbook<RetrieveIssuesByAicraftResponse>("aircraft/" + request.OnlineAircraftId + "/issues");
        }

        /// <summary>
        /// The aircraft of the online logbook that belong to the customer of the settings.
        /// </summary>
        public override Task<GetAircraftsByCustomerResponse> GetAircraftsByCustomer(Empty request, ServerCallContext context)
        {
            return GetFromLogbook<GetAircraftsByCustomerResponse>("customer/aircraft");
        }

        /// <summary>
        /// One aircraft of the customer of the settings; an aircraft of another customer fails with
        /// NotFound.
        /// </summary>
        public override async Task<GetAircraftDataResponse> GetAircraftData(GetAircraftDataRequest request, ServerCallContext context)
        {
            return new GetAircraftDataResponse { Aircraft = await GetFromLogbook<SyncAircraft>("customer/aircraft/" + request.OnlineAircraftId) };
        }

        /// <summary>
        /// Reads path below /logbook/ of the web server for the customer of the settings. A server
        /// that cannot be reached fails with Unavailable; a refusal fails with its text, as
        /// PermissionDenied (403), NotFound (404) or Unavailable.
        /// </summary>
        private static async Task<T> GetFromLogbook<T>(string path) where T : IMessage<T>, new()
        {
            string url = Globals.ServerConfig.WebserviceUrl.TrimEnd('/') + "/logbook/" + path + "?customerNo=" + Uri.EscapeDataString(Globals.ServerConfig.CustomerNo);
            HttpResponseMessage response;
            try
            {
                response = await _LogbookClient.GetAsync(url);
            }
            catch (HttpRequestException ex)
            {
                throw new RpcException(new Status(StatusCode.Unavailable, "The online logbook cannot be reached: " + ex.Message));
            }
            using (response)
            {
                string answer = (await response.Content.ReadAsStringAsync()).Trim();
                if (!response.IsSuccessStatusCode)
                {
                    StatusCode code = response.StatusCode == HttpStatusCode.Forbidden ? StatusCode.PermissionDenied
                        : response.StatusCode == HttpStatusCode.NotFound ? StatusCode.NotFound : StatusCode.Unavailable;
                    throw new RpcException(new Status(code, answer));
                }
                return _LogbookParser.Parse<T>(answer);
            }
        }

        #endregion
    }
}

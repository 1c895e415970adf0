using Fennotix.AMOServerUpdater;
using Fennotix.Service;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;

namespace VallaVo
{
    /// <summary>
    /// Updates, document updates, maintenance manuals, patches, packages and versions from the
    /// vendor's web server, and the messages and statistics sent to it, all through
    /// Globals.WebserviceHandler. What is not on the web server fails with NotFound, a web server
    /// that cannot be reached with Unavailable.
    /// </summary>
    public partial class AMOgRPCServiceImpl
    {
        #region Updates

        /// <summary>
        /// Downloads the program update of the version into the download folder.
        /// </summary>
        public override Task<Empty> DownloadUpdates(DownloadUpdatesRequest request, ServerCallContext context)
        {
            return Webserver(handler => handler.DownloadUpdate(request.Version));
        }

        /// <summary>
        /// The highest program version on the web server, and whether it is newer than this
        /// server's.
        /// </summary>
        public override Task<NewUpdatesAvailableResponse> NewUpdatesAvailable(Empty request, ServerCallContext context)
        {
            return Webserver(handler =>
            {
                string latest = handler.GetLatestVersion("updates");
                return new NewUpdatesAvailableResponse { Available = WebserviceHandler.IsNewer(latest, Globals.ServerConfig.AMOVersion), Version = latest };
            });
        }

        public override Task<RemoveDownloadedUpdateVersionResponse> RemoveDownloadedUpdateVersion(RemoveDownloadedUpdateVersionRequest request, ServerCallContext context)
        {
            return Webserver(handler => new RemoveDownloadedUpdateVersionResponse { Success = handler.RemoveDownloadedUpdate(request.Version) });
        }

        /// <summary>
        /// The numbers of the document updates the update runs have downloaded.
        /// </summary>
        public override Task<RetrieveInstalledDocumentUpdatesResponse> RetrieveInstalledDocumentUpdates(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new RetrieveInstalledDocumentUpdatesResponse { DocumentUpdates = { handler.DownloadedDocumentUpdates } });
        }

        public override Task<RetrieveAvailableMaintenanceManualsResponse> RetrieveAvailableMaintenanceManuals(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new RetrieveAvailableMaintenanceManualsResponse { Manuals = { handler.GetMaintenanceManuals() } });
        }

        public override Task<Empty> DownloadMaintenanceManualByGuid(DownloadMaintenanceManualByGuidRequest request, ServerCallContext context)
        {
            return Webserver(handler => handler.DownloadMaintenanceManual(request.Guid));
        }

        #endregion

        #region Patches and versions

        /// <summary>
        /// Whether the web server has a database server version higher than the one given.
        /// </summary>
        public override Task<IsDatabaseServerUpgradeAvailableResponse> IsDatabaseServerUpgradeAvailable(IsDatabaseServerUpgradeAvailableRequest request, ServerCallContext context)
        {
            return Webserver(handler =>
            {
                string latest = handler.GetLatestVersion("dbserver");
                return new IsDatabaseServerUpgradeAvailableResponse { Available = WebserviceHandler.IsNewer(latest, request.Version), Version = latest };
            });
        }

        /// <summary>
        /// Downloads the web server's patch for this server's version into the download folder.
        /// </summary>
        public override Task<Empty> RetrievePatch(Empty request, ServerCallContext context)
        {
            return Webserver(handler => handler.RetrievePatch(Globals.ServerConfig.AMOVersion));
        }

        /// <summary>
        /// The retrieved patch for the version given (this server's when empty).
        /// </summary>
        public override Task<DownloadPatchResponse> DownloadPatch(DownloadPatchRequest request, ServerCallContext context)
        {
            return Webserver(handler =>
            {
                string file = handler.GetDownloadedPatch(request.Version.Length > 0 ? request.Version : Globals.ServerConfig.AMOVersion);
                return new DownloadPatchResponse { FileName = Path.GetFileName(file), Content = ByteString.CopyFrom(File.ReadAllBytes(file)) };
            });
        }

        /// <summary>
        /// Whether the web server has a patch for this server's version.
        /// </summary>
        public override Task<ExistsPatchOnServerResponse> ExistsPatchOnServer(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new ExistsPatchOnServerResponse { Exists = handler.ExistsPatch(Globals.ServerConfig.AMOVersion) });
        }

        public override Task<GetLatestProgramVersionResponse> GetLatestProgramVersion(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new GetLatestProgramVersionResponse { Version = handler.GetLatestVersion("updates") });
        }

        /// <summary>
        /// The highest time-tracking app version on the web server, and whether it is newer than
        /// the app's version given.
        /// </summary>
        public override Task<TimeTrackingAppResponse> CheckForNewTimetrackingAppVersion(CheckForNewTimetrackingAppVersionRequest request, ServerCallContext context)
        {
            return Webserver(handler =>
            {
                string latest = handler.GetLatestVersion("app");
                return new TimeTrackingAppResponse { NewVersionAvailable = WebserviceHandler.IsNewer(latest, request.Version), Version = latest };
            });
        }

        #endregion

        #region Packages, messages and statistics

        /// <summary>
        /// The packages of the customer of the settings.
        /// </summary>
        public override Task<GetMyPackageListResponse> GetMyPackageList(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new GetMyPackageListResponse { Packages = { handler.GetPackages(Globals.ServerConfig.CustomerNo) } });
        }

        public override Task<RetrieveAvailablePackageListResponse> RetrieveAvailablePackageList(Empty request, ServerCallContext context)
        {
            return Webserver(handler => new RetrieveAvailablePackageListResponse { Packages = { handler.GetPackages("") } });
        }

        public override Task<Empty> SendMessage2Webserver(SendMessage2WebserverRequest request, ServerCallContext context)
        {
            return Webserver(handler => handler.Send("message", new Dictionary<string, string> { { "subject", request.Subject }, { "message", request.Message } }));
        }

        /// <summary>
        /// Sends the statistics for the customer given (the one of the settings when empty).
        /// Success is false when the web server does not take them.
        /// </summary>
        public override Task<AmoStatisticsResponse> SetAmoStatistics(AmoStatisticsRequest request, ServerCallContext context)
        {
            try
            {
                Webserver(handler => handler.Send("statistics", new Dictionary<string, string> { { "customerNo", request.CustomerNo }, { "statistics", request.Statistics } }));
                return Task.FromResult(new AmoStatisticsResponse { Success = true });
            }
            catch (RpcException e)
            {
                AMOfficeShared.Logging.AMOLogger?.Error("Statistics not sent: " + e.Status.Detail);
                return Task.FromResult(new AmoStatisticsResponse { Success = false });
            }
        }

        #endregion

        #region Web server calls

        private static Task<Empty> Webserver(Action<WebserviceHandler> call)
        {
            return Webserver(handler =>
            {
                call(handler);
                return new Empty();
            });
        }

        /// <summary>
        /// Runs the call with the web server handler; what is missing fails with NotFound, a web
        /// server that cannot be reached or refuses with Unavailable, a download folder that cannot
        /// be written with Internal.
        /// </summary>
        private static Task<T> Webserver<T>(Func<WebserviceHandler, T> call)
        {
            // A call may come before WorkerStartupTasks has set up the handler of the update runs.
            WebserviceHandler handler = Globals.WebserviceHandler ?? new WebserviceHandler(Globals.ServerConfig);
            try
            {
                return Task.FromResult(call(handler));
            }
            catch (FileNotFoundException e)
            {
                throw new RpcException(new Status(StatusCode.NotFound, e.Message));
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                throw new RpcException(new Status(StatusCode.Unavailable, "Web server " + Globals.ServerConfig.WebserviceUrl + ": " + e.Message));
            }
            catch (IOException e)
            {
                throw new RpcException(new Status(StatusCode.Internal, e.Message));
            }
        }

        #endregion
    }
}

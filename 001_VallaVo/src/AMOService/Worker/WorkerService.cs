using AMOfficeDBConnector;
using AMOfficeShared;
using Fennotix.Service;
using Grpc.Core;
using Grpc.Core.Interceptors;
using Microsoft.Extensions.Hosting;
using VallaVo;

namespace AMOService.Worker
{
    /// <summary>
    /// Runs the AMOffice service while the host runs.
    /// </summary>
    public class WorkerService : BackgroundService
    {
        #region Fields

        private Server _Server;

        /// <summary>
        /// True once a call has set Globals.SHUTDOWN or Globals.HardwareDeactivated, false when
        /// the host stops.
        /// </summary>
        private readonly TaskCompletionSource<bool> _ShutdownRequested = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        #endregion

        /// <summary>
        /// Connects to the database and serves the gRPC service on the port of the settings file.
        /// The server is running when this returns, before the workers registered after this one
        /// start.
        /// </summary>
        public override Task StartAsync(CancellationToken cancellationToken)
        {
            Globals.Port = Globals.ServerConfig.Port;
            DBSession.InitDatabaseHelper("localhost");
            DBSession.InitDatabaseConnector(DBSession.DatabaseHelper, true);
            _Server = new Server
            {
                Services = { AMOgRPCService.BindService(new AMOgRPCServiceImpl()).Intercept(new ShutdownInterceptor(() => _ShutdownRequested.TrySetResult(true))) },
                Ports = { new ServerPort("0.0.0.0", Globals.Port, ServerCredentials.Insecure) }
            };
            _Server.Start();
            Logging.AMOLogger?.Info("gRPC service listens on port {0}", Globals.Port);
            Logging.AMOLogger?.Info("AMOService started");
            return base.StartAsync(cancellationToken);
        }

        /// <summary>
        /// Carries out Globals.SHUTDOWN and Globals.HardwareDeactivated after the answer of the
        /// call that set them: the server stops taking calls and sends the answers under way,
        /// then Program.Shutdown() ends the service.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            using (stoppingToken.Register(() => _ShutdownRequested.TrySetResult(false)))
            {
                if (await _ShutdownRequested.Task)
                {
                    await _Server.ShutdownAsync();
                    Logging.AMOLogger?.Info(Globals.HardwareDeactivated ? "Hardware deactivated: AMOService shuts down" : "AMOService shuts down");
                    Program.Shutdown();
                }
            }
        }

        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            await base.StopAsync(cancellationToken);
            await _Server.ShutdownAsync();
            Logging.AMOLogger?.Info("AMOService stopped");
        }
    }
}

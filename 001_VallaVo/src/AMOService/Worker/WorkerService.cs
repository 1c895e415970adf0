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

        #endregion

        /// <summary>
        /// Serves the gRPC service on the port of the settings file. The server is running when
        /// this returns, before the workers registered after this one start.
        /// </summary>
        public override Task StartAsync(CancellationToken cancellationToken)
        {
            DBSession.InitDatabaseHelper("localhost");
            DBSession.InitDatabaseConnector(DBSession.DatabaseHelper, true);
            Globals.Port = Globals.ServerConfig.Port;
            _Server = new Server
            {
                Services = { AMOgRPCService.BindService(new AMOgRPCServiceImpl()).Intercept(new ShutdownInterceptor()) },
                Ports = { new ServerPort("0.0.0.0", Globals.Port, ServerCredentials.Insecure) }
            };
            _Server.Start();
            Logging.AMOLogger?.Info("gRPC service listens on port {0}", Globals.Port);
            Logging.AMOLogger?.Info("AMOService started");
            return base.StartAsync(cancellationToken);
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            return Task.CompletedTask;
        }

        public override async Task StopAsync(CancellationToken cancellationToken)
        {
            await base.StopAsync(cancellationToken);
            await _Server.ShutdownAsync();
            Logging.AMOLogger?.Info("AMOService stopped");
        }
    }
}

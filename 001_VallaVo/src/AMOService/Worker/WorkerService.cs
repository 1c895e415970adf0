using AMOfficeShared;
using Microsoft.Extensions.Hosting;

namespace AMOService.Worker
{
    /// <summary>
    /// Runs the AMOffice service while the host runs.
    /// </summary>
    public class WorkerService : BackgroundService
    {
        public override Task StartAsync(CancellationToken cancellationToken)
        {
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
            Logging.AMOLogger?.Info("AMOService stopped");
        }
    }
}

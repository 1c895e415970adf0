using Microsoft.Extensions.Hosting;

namespace AMOService.Worker
{
    /// <summary>
    /// Hosted worker of the AMOffice service.
    /// </summary>
    public class WorkerQuarterHourTimer : BackgroundService
    {
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            return Task.CompletedTask;
        }
    }
}

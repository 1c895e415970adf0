using System.Timers;
using Fennotix.AMOServerUpdater;
using Fennotix.Service;
using Microsoft.Extensions.Hosting;

namespace AMOService.Worker
{
    /// <summary>
    /// Hosted worker of the AMOffice service.
    /// </summary>
    public class WorkerStartupTasks : BackgroundService
    {
        /// <summary>
        /// Starts the first update check. Each check that finishes restarts
        /// Globals.UpdateRefreshTimer with the configured interval, and its Elapsed starts the
        /// next one.
        /// </summary>
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            Globals.WebserviceHandler = new WebserviceHandler(Globals.ServerConfig);
            Globals.UpdateRefreshTimer.Elapsed -= UpdateRefreshTimer_Elapsed;
            Globals.UpdateRefreshTimer.Elapsed += UpdateRefreshTimer_Elapsed;
            Globals.WebserviceHandler.StartUpdate();
            return Task.CompletedTask;
        }

        private static void UpdateRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Globals.WebserviceHandler?.StartUpdate();
        }
    }
}

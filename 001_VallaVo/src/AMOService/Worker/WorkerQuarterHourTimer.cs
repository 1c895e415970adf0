using AMOfficeShared;
using Fennotix.Service.Terminal;
using Microsoft.Extensions.Hosting;
using TT = PRITEVIKTimetracking.Classes;
using VallaVo;

namespace AMOService.Worker
{
    /// <summary>
    /// Every quarter hour (at :00, :15, :30 and :45) pulls the new stamps of the active time
    /// clocks that have a terminal address into the database.
    /// </summary>
    public class WorkerQuarterHourTimer : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                DateTime now = DateTime.Now;
                DateTime next = now.Date.AddMinutes((now.Hour * 60 + now.Minute) / 15 * 15 + 15);
                try
                {
                    await Task.Delay(next - now, stoppingToken);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                PullStamps();
            }
        }

        /// <summary>
        /// Pulls the stamps of each active time clock; a clock that fails is logged and the next
        /// one goes on.
        /// </summary>
        private static void PullStamps()
        {
            List<TT.TimeClock> clocks;
            try
            {
                using TT.timetrackingContext db = new TT.timetrackingContext();
                clocks = db.TimeClocks.Where(c => c.Active && c.IpAddress != null && c.IpAddress != "" && c.Port > 0).ToList();
            }
            catch (Exception ex)
            {
                Logging.AMOLogger?.Error("Time clocks cannot be read: " + GlobalFunctions.GetCompleteExceptionMessage(ex));
                return;
            }
            foreach (TT.TimeClock clock in clocks)
            {
                try
                {
                    using TerminalClient terminal = new TerminalClient(clock.IpAddress, clock.Port);
                    terminal.Connect();
                    AMOgRPCServiceImpl.ImportStamps(clock, terminal);
                    terminal.Disconnect();
                }
                catch (Exception ex)
                {
                    Logging.AMOLogger?.Error($"Time clock {clock.Name} ({clock.IpAddress}:{clock.Port}): stamps not pulled: " + GlobalFunctions.GetCompleteExceptionMessage(ex));
                }
            }
        }
    }
}

using AMOfficeShared;
using Fennotix.AMOffice.Base.Aircraft;
using Fennotix.Base.Iam;
using Microsoft.Extensions.Hosting;

namespace AMOService.Worker
{
    /// <summary>
    /// Runs the daily jobs of the service: at start and then once a day the maturity check, which
    /// writes each aircraft's counts of matured and warned positions into its row.
    /// </summary>
    public class WorkerDailyTimer : BackgroundService
    {
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // The first check runs off the start-up path, so the host's start does not wait for it.
            await Task.Yield();
            while (!stoppingToken.IsCancellationRequested)
            {
                CheckMaturities();
                try
                {
                    await Task.Delay(TimeSpan.FromDays(1), stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Loads every aircraft with its positions and stores its counts. An aircraft that fails
        /// is logged and the others are still checked. The database connection is the one
        /// WorkerService, started first, has set up.
        /// </summary>
        public static void CheckMaturities()
        {
            try
            {
                List<string[]> rows = Session.DatabaseConnector.GetRowsAsStringList("SELECT id FROM Aircraft ORDER BY id");
                foreach (string[] row in rows)
                {
                    try
                    {
                        Aircraft aircraft = new Aircraft();
                        aircraft.Load(int.Parse(row[0]));
                        aircraft.UpdateMaturedPositionsToDB();
                    }
                    catch (Exception ex)
                    {
                        Logging.AMOLogger?.Error("Maturity check of aircraft {0} failed: {1}", row[0], GlobalFunctions.GetCompleteExceptionMessage(ex));
                    }
                }
                Logging.AMOLogger?.Info("Maturity check done for {0} aircraft", rows.Count);
            }
            catch (Exception ex)
            {
                Logging.AMOLogger?.Error("Maturity check failed: " + GlobalFunctions.GetCompleteExceptionMessage(ex));
            }
        }
    }
}

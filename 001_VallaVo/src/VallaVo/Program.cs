/*
 * Runs the service as a generic host. Main initializes logging, then builds and runs a host that
 * integrates with Windows Service or systemd and hosts four background workers, blocking until the
 * host stops.
 */
using AMOfficeShared;
using Microsoft.Extensions.Hosting;
using AMOService.Worker;
using System;
using System.Security.Cryptography.X509Certificates;

namespace VallaVo
{
    public class Program
    {
        public static void Main(string[] args)
        {

            AMOfficeShared.Logging.InitLogger();
            try
            {
                CreateHostBuilder(args).Build().Run();
            }
            catch (Exception ex)
            {
                // The null-conditional call skips logging if the logger was never set; Main then
                // returns instead of rethrowing.
                Logging.AMOLogger?.Fatal("AMOService error: " + GlobalFunctions.GetCompleteExceptionMessage(ex));

                return;
            }

            
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .UseWindowsService()
                .UseSystemd()
                .ConfigureServices((hostContext, services) =>
                {
                    services.AddHostedService<Worker.WorkerService>();
                    services.AddHostedService<Worker.WorkerStartupTasks>();
                    services.AddHostedService<Worker.WorkerQuarterHourTimer>();
                    services.AddHostedService<Worker.WorkerDailyTimer>();
                    
                });

       

        /// <summary>
        /// Ends the whole process with exit code 0 from whatever thread calls it.
        /// </summary>
        public static void Shutdown()
        {
            Environment.Exit(0);
        }
    }

}

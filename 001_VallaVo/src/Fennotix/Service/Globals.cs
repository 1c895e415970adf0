/*
 * Holds process-wide static state for the service: port, hardware flags, server configuration,
 * operation-time and workstation lists, and a refresh timer. Assigning WebserviceHandler wires its
 * UpdateFinished event to a handler that sets the timer interval from the configuration and then
 * starts the timer. The timer therefore first runs only after an update has finished.
 */
using Fennotix.AMOffice.Base.OpTime;
using Fennotix.AMOffice.Base.Workstation;
using Fennotix.AMOServerUpdater;
using NLog;

namespace Fennotix.Service
{
    public static class Globals
    {
        public static int Port { get; set; } = 0;

        public static bool NewHardwareID { get; set; } = false;

        public static readonly AMOfficeShared.AMOfficeServerConfiguration ServerConfig = new(isServer: true);

        /// <summary>
        /// Begins with a one-minute interval and is not started here; only
        /// WebserviceHandler_UpdateFinished starts it.
        /// </summary>
        public static readonly System.Timers.Timer UpdateRefreshTimer = new(60000);

        /// <summary>
        /// Must be used to deactivate Hardware because the Webservice will be closed before the response can be sent
        /// </summary>
        public static bool HardwareDeactivated { get; set; } = false;

        public static bool SHUTDOWN { get; set; } = false;

        private static WebserviceHandler _WebserviceHandler;
        public static WebserviceHandler WebserviceHandler
        {
            get { return _WebserviceHandler; }
            set {
                // Detach from the previous instance so a replaced handler no longer restarts the
                // timer.
                if (_WebserviceHandler != null )
                    _WebserviceHandler.UpdateFinished -= WebserviceHandler_UpdateFinished;
             
                
                _WebserviceHandler = value; 
            
                if (_WebserviceHandler != null)
                { 
                    // Removing before adding keeps a single subscription when the same instance is
                    // assigned twice.
                    _WebserviceHandler.UpdateFinished -= WebserviceHandler_UpdateFinished;
                    _WebserviceHandler.UpdateFinished += WebserviceHandler_UpdateFinished;
                
                }
            }
        }

        private static void WebserviceHandler_UpdateFinished()
        {
            
            // Converts minutes to milliseconds, e.g. 15 minutes gives 15 * 60 * 1000 = 900000.
            UpdateRefreshTimer.Interval = ServerConfig.UpdateIntervalInMinutes * 60 * 1000;



            UpdateRefreshTimer.Start();

        }


        public static Fennotix.AMOffice.Base.OpTime.ListOfOperationTime ListOfOperationTime { get; set; } = new ListOfOperationTime();

        public static Fennotix.AMOffice.Base.OpTime.ListOfOperationTimeInterval ListOfOperationTimeInterval { get; set; } = new ListOfOperationTimeInterval();
        public static readonly WorkstationList WorkstationList = new WorkstationList();
    }
}

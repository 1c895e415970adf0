using NLog;
using NLog.Config;

namespace AMOfficeShared
{
    /// <summary>
    /// The program's loggers. Each program loads its own NLog configuration from the folder that
    /// holds it: the server NLog.config, the CLI NLog.CLI.config.
    /// </summary>
    public static class Logging
    {
        #region Properties

        /// <summary>
        /// The program's logger; until InitLogger has run it logs to no target (the library's
        /// callers need not configure logging).
        /// </summary>
        public static Logger AMOLogger { get; private set; } = LogManager.GetLogger("AMOLogger");

        #endregion

        #region InitLogger

        /// <summary>
        /// Loads the NLog configuration file beside the executable and creates the loggers.
        /// </summary>
        public static void InitLogger(string configFile = "NLog.config")
        {
            string path = Path.Combine(AppContext.BaseDirectory, configFile);
            if (File.Exists(path))
            {
                LogManager.Configuration = new XmlLoggingConfiguration(path);
            }
            AMOLogger = LogManager.GetLogger("AMOLogger");
        }

        #endregion

        #region DBLogger

        /// <summary>
        /// Logs the changes users make to an aircraft (logger "DBLogger").
        /// </summary>
        public static class DBLogger
        {
            private static readonly Logger _Logger = LogManager.GetLogger("DBLogger");

            public static void Info(string registration, string user, string action, string message)
            {
                _Logger.Info("{0} {1} by {2}: {3}", action, registration, user, message);
            }
        }

        #endregion
    }
}

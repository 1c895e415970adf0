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
        /// The program's logger; null until InitLogger has run.
        /// </summary>
        public static Logger AMOLogger { get; private set; }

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
    }
}

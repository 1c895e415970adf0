namespace Fennotix.AMOServerUpdater
{
    /// <summary>
    /// Talks to the vendor web server about updates.
    /// </summary>
    public class WebserviceHandler
    {
        public delegate void UpdateFinishedEventHandler();

        /// <summary>
        /// Raised when an update run has finished.
        /// </summary>
        public event UpdateFinishedEventHandler UpdateFinished;
    }
}

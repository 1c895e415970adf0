namespace Fennotix.Base.Iam
{
    /// <summary>
    /// The user's settings for aircraft.
    /// </summary>
    public partial class SessionSettings
    {
        /// <summary>
        /// When true, new positions start without the overall operation time being calculated
        /// from the aircraft's operation time changes.
        /// </summary>
        public bool AircraftDeactivateOverallOpTimeCalculationByDefault { get; set; }
    }
}

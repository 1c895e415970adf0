namespace Fennotix.AMOffice.Base.Aircraft.OnlineLogbook
{
    /// <summary>
    /// The operation time the online logbook holds for an aircraft.
    /// </summary>
    public class LogbookAircraft
    {
        public DateTime Dated { get; set; }

        public int Hours { get; set; }

        public int Minutes { get; set; }
    }
}

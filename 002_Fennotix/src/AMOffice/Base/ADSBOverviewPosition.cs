namespace Fennotix.AMOffice.Base
{
    /// <summary>
    /// A row of an AD/SB overview form (table ADSBOverviewPosition).
    /// </summary>
    public class ADSBOverviewPosition
    {
        public enum AdsbOverviewPositionTypes
        {
            AIRCRAFT = 1,
            DEVICE = 2
        }
    }
}

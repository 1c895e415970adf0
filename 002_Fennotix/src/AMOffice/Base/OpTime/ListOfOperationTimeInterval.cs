namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// The operation time intervals the server holds in memory.
    /// </summary>
    public class ListOfOperationTimeInterval
    {
    }
}

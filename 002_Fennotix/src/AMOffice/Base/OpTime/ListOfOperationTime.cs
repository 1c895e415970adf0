namespace Fennotix.AMOffice.Base.OpTime
{
    /// <summary>
    /// The operation times the server holds in memory.
    /// </summary>
    public class ListOfOperationTime
    {
    }
}

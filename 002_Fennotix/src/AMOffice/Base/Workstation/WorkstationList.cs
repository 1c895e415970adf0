namespace Fennotix.AMOffice.Base.Workstation
{
    /// <summary>
    /// The workstations registered with the server.
    /// </summary>
    public class WorkstationList
    {
    }
}

namespace Fennotix.AMOffice.Base.Document
{
    /// <summary>
    /// How a reference links two documents. For Lbl the referring and the referred document are
    /// stored the other way round.
    /// </summary>
    public enum LinkType
    {
        Reference = 0,
        Lbl = 1
    }
}

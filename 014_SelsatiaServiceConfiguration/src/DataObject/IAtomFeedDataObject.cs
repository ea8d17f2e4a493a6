namespace Selsatia.Service.Configuration.DataObject
{
    /// <summary>
    /// A data object holding an Atom feed; the controller may send it chunked.
    /// </summary>
    public interface IAtomFeedDataObject : IDataObject
    {
    }
}

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// A serialized entity carried by drag and drop or the clipboard: its id and source type.
    /// </summary>
    public interface ISerializedEntity : ISerializedServiceObject
    {
    }
}

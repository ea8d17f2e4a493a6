namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IComponentPropertyStoreChannelDelivery
    {
        /// <summary>
        /// Gets the property base reference urn associated with the component.
        /// </summary>
        string PropertyStoreChannelUrn { get; }
    }
}

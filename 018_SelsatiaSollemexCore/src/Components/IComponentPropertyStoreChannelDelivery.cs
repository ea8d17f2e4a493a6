/*
 * Contract exposing the URN of a component's property store channel as a read-only string.
 */
namespace Selsatia.Sollemex.Core.Components
{
    public interface IComponentPropertyStoreChannelDelivery
    {
        string PropertyStoreChannelUrn { get; }
    }
}

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using Prism.Events;

    /// <summary>Represents the ChannelRefNavigationEvent class.</summary>
    public class ChannelRefNavigationEvent : PubSubEvent<GenericNavigationEventArgs>
    {
    }
}

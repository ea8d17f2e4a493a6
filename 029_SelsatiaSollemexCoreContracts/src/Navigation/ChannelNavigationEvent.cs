namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using Prism.Events;

    /// <summary>An event that handles pointing to a channel.</summary>
    public class ChannelNavigationEvent : PubSubEvent<GenericNavigationEventArgs>
    {
    }
}

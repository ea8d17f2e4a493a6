/*
 * Prism pub-sub event for a device's changed component sub-states.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Events
{
    internal class ComponentsSubStateChangedEvent : PubSubEvent<ComponentsSubStateChangedEventArgs>
    {
    }
}

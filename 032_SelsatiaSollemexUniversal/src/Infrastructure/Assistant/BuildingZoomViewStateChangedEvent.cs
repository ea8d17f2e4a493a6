/*
 * A Prism PubSubEvent with no payload; publishing passes no arguments.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant
{
    public class BuildingZoomViewStateChangedEvent : PubSubEvent
    {
    }
}

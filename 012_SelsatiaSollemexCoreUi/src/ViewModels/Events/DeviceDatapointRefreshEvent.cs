/*
 * A Prism pub/sub event type whose payload is SelsatiaEventArgs. It declares no members of its
 * own.
 */
namespace Selsatia.Sollemex.Core.Ui.ViewModels.Events
{
    using Sollemex.Core;
    using Prism.Events;
    using Universal.Infrastructure;

    public class DeviceDatapointRefreshEvent : PubSubEvent<SelsatiaEventArgs>
    {
    }
}

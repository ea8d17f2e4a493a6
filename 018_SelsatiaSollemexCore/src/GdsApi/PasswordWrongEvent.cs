/*
 * A Prism pub-sub event whose payload names one device by its id.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.GdsApi;

internal class PasswordWrongEvent : PubSubEvent<PasswordWrongEvent.EventArgs>
{
    internal class EventArgs
    {
        internal string DeviceId { get; set; }
    }
}

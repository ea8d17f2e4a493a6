/*
 * Prism publish-subscribe event carrying ShutdownEventArgs as its payload.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class GptShutdownRequestEvent : PubSubEvent<ShutdownEventArgs>
    {
    }
}

/*
 * A Prism pub/sub event whose payload is ShutdownEventArgs.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class GptShutdownEvent : PubSubEvent<ShutdownEventArgs>
    {
    }
}

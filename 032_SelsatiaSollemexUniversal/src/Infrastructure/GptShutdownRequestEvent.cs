/*
 * Prism composite event type whose subscribers receive a ShutdownEventArgs payload.
 */
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class GptShutdownRequestEvent : CompositePresentationEvent<ShutdownEventArgs>
    {
    }
}

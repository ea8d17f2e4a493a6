/*
 * Prism publish/subscribe event whose payload is PreDeleteEntityEventArgs; it adds no members of
 * its own.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class PreDeleteEntityEvent : PubSubEvent<PreDeleteEntityEventArgs>,
                                        IPubSubEvent<PreDeleteEntityEventArgs>
    {
    }
}

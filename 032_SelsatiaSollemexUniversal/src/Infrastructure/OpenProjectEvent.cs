/*
 * Built on the older Microsoft.Practices.Prism CompositePresentationEvent base, unlike the
 * PubSubEvent events beside it.
 */
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class OpenProjectEvent : CompositePresentationEvent<OpenProjectEventArgs>,
                                    ICompositePresentationEvent<OpenProjectEventArgs>
    {
    }
}

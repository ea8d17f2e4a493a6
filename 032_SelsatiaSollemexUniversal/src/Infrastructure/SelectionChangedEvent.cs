/*
 * Prism composite presentation event carrying SelectionChangedEventArgs, with no members of its
 * own.
 */
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class SelectionChangedEvent : CompositePresentationEvent<SelectionChangedEventArgs>
    {
    }
}

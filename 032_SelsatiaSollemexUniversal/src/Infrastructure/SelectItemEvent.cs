/*
 * Prism composite event type whose subscribers receive a SelectItemEventArgs payload.
 */
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class SelectItemEvent : CompositePresentationEvent<SelectItemEventArgs>
    {
    }
}

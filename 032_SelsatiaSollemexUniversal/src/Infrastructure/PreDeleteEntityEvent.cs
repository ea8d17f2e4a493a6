using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    /// Prism event published before an entity is deleted.
    /// </summary>
    public class PreDeleteEntityEvent : CompositePresentationEvent<PreDeleteEntityEventArgs>,
                                        ICompositePresentationEvent<PreDeleteEntityEventArgs>
    {
    }
}

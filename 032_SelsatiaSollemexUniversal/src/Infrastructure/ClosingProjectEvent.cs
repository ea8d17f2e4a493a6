using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    ///     Represents closing project event.
    /// </summary>
    public class ClosingProjectEvent : CompositePresentationEvent<ClosingProjectEventArgs>,
                                       ICompositePresentationEvent<ClosingProjectEventArgs>
    {
    }
}

/*
 * Gives any holder its own WeakEventListenerCollection, created once at construction.
 */
namespace Selsatia.Sollemex.Universal.Collections
{
    public class WeakEventListenerHost : IWeakEventListenerHost
    {
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();
    }
}

/*
 * Contract for disposing an object of any type together with its tree.
 */
namespace Selsatia.Sollemex.Universal.Collections
{
    public interface IDisposer
    {
        void DisposeTree<T>(T disposable);
    }
}

/*
 * Resolves a service of reference type T from the current scope.
 */
namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IRuntimeScope
    {
        T Resolve<T>() where T : class;
    }
}

/*
 * Looks up an application resource by name and returns it untyped, so the caller must cast it.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IApplicationResourceFinder
    {
        object FindResource(string resourceName);
    }
}

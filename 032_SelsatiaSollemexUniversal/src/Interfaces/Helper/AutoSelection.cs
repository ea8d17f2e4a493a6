/*
 * Declares two contracts: one to detach, one to add to selected items.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IAutoSelectionAttacher
    {
        void Detach();
    }
    public interface IAutoSelection<T>
    {
        void AddToSelectedItems();
    }
}

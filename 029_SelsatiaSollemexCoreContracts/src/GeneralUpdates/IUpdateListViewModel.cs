/*
 * View model contract with a title and a method that shows the available updates.
 */
namespace Selsatia.Sollemex.Core.Contracts.GeneralUpdates
{
    public interface IUpdateListViewModel
    {
        string Title { get; }
        void ShowAvailableUpdates();
    }
}

/*
 * Lets a list view model switch a busy indicator on and off.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IListViewModel
    {
        bool ShowBusyIndicator { get; set; }
    }
}

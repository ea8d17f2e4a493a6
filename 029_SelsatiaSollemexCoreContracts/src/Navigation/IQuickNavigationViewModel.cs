/*
 * Quick navigation panel state: an open flag, show and click commands, observable items and the
 * selected item.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System.Windows.Input;
    using Selsatia.Sollemex.Universal.Collections;

    public interface IQuickNavigationViewModel
    {
        bool IsQuickNavigationOpen { get; set; }

        ICommand ShowQuickNavigationCommand { get; }

        ICommand ItemClickedCommand { get; }

        IObservableCollection<IQuickNavigationDisplayItemViewModel> NavigationItems { get; }

        IQuickNavigationDisplayItemViewModel SelectedNavigationItem { get; set; }
    }
}

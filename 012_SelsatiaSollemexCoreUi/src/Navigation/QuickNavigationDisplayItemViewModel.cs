/*
 * Adapts a tile view model into a quick navigation display item. Everything except IsVisible is
 * copied once at construction, and IsVisible follows the tile's IsEnabled through a property
 * observer. Every such item lands in the project functions group. ItemKey and NavigationlessItem
 * come from the tile only when it also implements IQuickNavigationItemViewModel.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public class QuickNavigationDisplayItemViewModel : NotifyBindableBase, IQuickNavigationDisplayItemViewModel
    {
        public QuickNavigationDisplayItemViewModel(ITileViewModel tileViewModel)
        {
            var navigationItem = tileViewModel as IQuickNavigationItemViewModel;
            ItemKey = navigationItem?.ItemKey;
            Grouping = Resources.QuickNavigationProjectFunctionsMenuName;
            SortId = tileViewModel.SortIndex;
            // Comparing the nullable result with true turns a missing value into false.
            NavigationlessItem = navigationItem?.NavigationlessItem == true;
            DisplayName = tileViewModel.TileName;
            // The tile's own command instance is exposed, so executing the item runs the tile's
            // command.
            OpenCommand = tileViewModel.OpenCommand;
            PropertyObserverFactory.CreateStatic(tileViewModel, () => tileViewModel.IsEnabled, _ => IsVisible = tileViewModel.IsEnabled, true).Register(this);
            IsAvailable = true;
            Icon1ResourceKey = tileViewModel.IconResourceKey;
            ShowIcon2 = false;
            Icon2ResourceKey = null;
        }

        public string ItemKey { get; }

        public bool NavigationlessItem { get; }

        public string Grouping { get; }

        public int SortId { get; }

        public string DisplayName { get; }

        public ICommand OpenCommand { get; }

        public bool IsVisible { get => Get<bool>(); private set => Set(value); }

        public bool IsAvailable { get => Get<bool>(); private set => Set(value); }

        public string Icon1ResourceKey { get; }

        public bool ShowIcon2 { get; }

        public string Icon2ResourceKey { get; }
    }
}

/*
 * Holds one view model handed in at construction. On navigation it refreshes the detail view of
 * the selected item, but only for view models that implement IConfigureSecurityViewModel.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Initializes the necessary resources for the view when the underlying region is entered.
    /// </summary>
    public class ConfigureSecurityAreaViewModelIncarnator<TViewModel>
        : ViewModelIncarnatorBase<TViewModel> where TViewModel : class
    {
        #region c'tor

        public ConfigureSecurityAreaViewModelIncarnator(TViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #endregion

        #region [Methods]

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The `as` cast makes other view model types skip the refresh. The `?.` guards only
            // the cast result, not SelectedItem.
            base.OnNavigatedTo(navigationContext);
            (ViewModel as IConfigureSecurityViewModel)?.SelectedItem.UpdateDetailView();
        }

        #endregion

    }
}

/*
 * Prepares the user list screen whenever navigation reaches it and releases it when navigation
 * leaves. On arrival, it configures the shared user view configuration from the navigation
 * "context" parameter and lets the base class handle navigation. It then initializes the list and
 * functions view models if they implement IAttachable, and selects the default entry. On
 * departure, it runs the base handling and detaches the same two view models.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

using Prism.Regions;


namespace Selsatia.Sollemex.Core.Ui.User
{
    public class UserListViewModelIncarnator : ViewModelIncarnatorBase<IUserListViewModel>
    {
        private readonly IUserViewConfiguration userViewConfiguration;
        private readonly IUserFunctionsListViewModel userFunctionsListViewModel;

        public UserListViewModelIncarnator(
            IUserListViewModel viewModel,
            IUserViewConfiguration userViewConfiguration,
            IUserFunctionsListViewModel userFunctionsListViewModel
        )
        {
            ViewModel = viewModel;
            this.userViewConfiguration = userViewConfiguration;
            this.userFunctionsListViewModel = userFunctionsListViewModel;
        }

        #region Overrides of ViewModelIncarnatorBase<IUserListViewModel>

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // This runs first, so the configuration is in place before base handling and before
            // either view model is initialized; the cast expects the "context" parameter to hold a
            // string.
            userViewConfiguration.Configure((string)navigationContext.Parameters["context"]);

            base.OnNavigatedTo(navigationContext);

            // ViewModel is read once into a local, so Init and SelectDefault act on the same
            // instance; view models without IAttachable are skipped by the null-conditional calls.
            var viewModel = ViewModel;
            (viewModel as IAttachable)?.Init();
            (userFunctionsListViewModel as IAttachable)?.Init();
            // Default selection comes last, after both view models have been initialized.
            viewModel?.SelectDefault();
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            (ViewModel as IDetachable)?.Detach();
            (userFunctionsListViewModel as IDetachable)?.Detach();
        }

        #endregion Overrides of ViewModelIncarnatorBase<IUserListViewModel>
    }
}

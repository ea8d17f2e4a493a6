/*
 * View model behind the user container view. When navigated to, it adds the view registered under
 * the assistant's user view name to the region named for the user container, then asks that view's
 * own region manager to navigate its user list container to the user list view. The other
 * navigation overrides only defer to the base class, and KeepAlive reports true.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Assistant.Steps.User
{
    public class
        AssistantUserContainerViewIncarnator : ViewModelIncarnatorBase
    {
        private readonly IIndex<string, object> registry;
        private readonly IRegionManager regionManager;

        public AssistantUserContainerViewIncarnator(
            IRegionManager regionManager,
            IIndex<string, object> registry)
        {
            this.regionManager = regionManager;
            this.registry = registry;
        }

        public bool KeepAlive => true;

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            CreateScopedRegion().RequestNavigate("NavigatableUserListViewContainer", ViewNames.UserListView);

            base.OnNavigatedTo(navigationContext);
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return base.IsNavigationTarget(navigationContext);
        }

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// Passing true as the third argument to Region.Add gives the added view its own scoped
        /// region manager, which is returned here, so the navigation in OnNavigatedTo resolves
        /// region names inside that view instead of the shared manager.
        /// </summary>
        private IRegionManager CreateScopedRegion()
        {
            return this.regionManager.Regions["UserContainerRegion"]
                .Add(registry[AssistantNames.Views.User], null, true);
        }
    }
}

/*
 * Builds the user list view model from the user and group collections, the containment callback
 * and the view manager.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserManagementViewModelFactory
    {
        public IUserListViewModel CreateUserListViewModel(IServiceObjectReadOnlyCollection users,
            IServiceObjectReadOnlyCollection groups,
            Action evaluateContainment, Func<IDynamicViewModel> groupProvider, IUserViewManager userViewManager)
        {
            // The list receives the view manager, so it can open detail views for its users.
            return new UserListViewModel(users, userViewManager, groups, evaluateContainment);
        }
    }
}

/*
 * Places the user-management views into their regions: the user list, the user detail view, the
 * group detail view, or an empty state. Each control comes from the inversion-of-control
 * repository for a given view model and goes in through the view injector, while the details
 * region is cleared by name. The manager also remembers the last selected user and group and the
 * detail view models made for them. When either one raises RenameEvent, the remembered detail view
 * model is switched into rename mode.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserViewManager : IUserViewManager
    {
        private const string UserManagementDetailsRegionName = "UserManagementDetailsRegion";

        private readonly IViewInjector viewInjector;
        private readonly IInversionOfControlRepository iocRepository;
        private readonly IViewSettingsRepository viewSettings;
        /// <summary>
        /// Factory for the user details view model, taking the user and the collection of user
        /// groups the detail view offers.
        /// </summary>
        private readonly Func<IUserViewModel, IServiceObjectReadOnlyCollection, IUserDetailsViewModel> createUserDetailsViewModel;
        private readonly IRegionResetter regionResetter;

        /// <summary>
        /// The last group and user shown, with the detail view models built for them; the rename
        /// handlers use these pairs.
        /// </summary>
        private IGroupViewModel lastSelectedUserGroup;
        private GroupDetailsViewModel lastUserGroupDetailViewModel;
        private IUserViewModel lastSelectedUser;
        private IUserDetailsViewModel lastUserDetailViewModel;

        public UserViewManager(IViewInjector viewInjector,
            IInversionOfControlRepository iocRepository,
            IViewSettingsRepository viewSettings,
            Func<IUserViewModel, IServiceObjectReadOnlyCollection, IUserDetailsViewModel> createUserDetailsViewModel,
            IRegionResetter regionResetter)
        {
            this.regionResetter = regionResetter;
            this.createUserDetailsViewModel = createUserDetailsViewModel;
            this.viewInjector = viewInjector;
            this.iocRepository = iocRepository;
            this.viewSettings = viewSettings;
        }

        /// <summary>
        /// Group details are built directly with the given user collection, passed under the name
        /// groups, and the view settings.
        /// </summary>
        public void ShowUserGroupDetailView(IGroupViewModel groupViewModel, IUserViewModelCollection groups)
        {
            lastSelectedUserGroup = groupViewModel;
            // Subscribes before the details view model is stored, and the handler reads
            // lastUserGroupDetailViewModel; that field is set two lines later, before the view is
            // inserted.
            lastSelectedUserGroup.RenameEvent += LastSelectedUserGroupOnRenameEvent;
            GroupDetailsViewModel userGroupDetailsViewModel = new GroupDetailsViewModel(groupViewModel, groups,
                viewSettings);
            lastUserGroupDetailViewModel = userGroupDetailsViewModel;
            viewInjector.InsertIntoUserManagementDetailsRegion(iocRepository.GetUserGroupDetailsControl(userGroupDetailsViewModel));
        }

        public void ShowUserDetailView(IUserViewModel userViewModel, IServiceObjectReadOnlyCollection usergroupCollection)
        {
            // A null user clears the details region instead of showing a detail view.
            if (userViewModel != null)
            {
                lastSelectedUser = userViewModel;
                lastSelectedUser.RenameEvent += LastSelectedUserOnRenameEvent;

                IUserDetailsViewModel userDetailsViewModel = createUserDetailsViewModel(userViewModel, usergroupCollection);
                lastUserDetailViewModel = userDetailsViewModel;
                viewInjector.InsertIntoUserManagementDetailsRegion(iocRepository.GetUserDetailControl(userDetailsViewModel));
            }
            else
            {
                regionResetter.ClearViews(UserManagementDetailsRegionName);
            }
        }

        /// <summary>
        /// Builds a new list through the factory, passing this manager, then shows it as the other
        /// overload does, and returns it to the caller.
        /// </summary>
        public IUserListViewModel ShowUserList(
            IServiceObjectReadOnlyCollection users,
            IServiceObjectReadOnlyCollection groups,
            Action evaluateContainment, Func<IDynamicViewModel> groupProvider)
        {
            var userlistViewModel = new UserManagementViewModelFactory()
                .CreateUserListViewModel(users, groups, evaluateContainment, groupProvider, this);

            // The details region is cleared first, so no detail view from an earlier selection
            // stays next to the new list.
            regionResetter.ClearViews(UserManagementDetailsRegionName);
            viewInjector.InsertIntoUsersManagementUserListRegion(iocRepository.GetUserListControl(userlistViewModel));
            return userlistViewModel;
        }

        public void ShowUserList(IUserListViewModel userlistViewModel)
        {
            regionResetter.ClearViews(UserManagementDetailsRegionName);
            viewInjector.InsertIntoUsersManagementUserListRegion(iocRepository.GetUserListControl(userlistViewModel));
        }

        public void ShowNothingSelectionNotification()
        {
            // Shows a list control that has no parent view model and clears the details region.
            viewInjector.InsertIntoUsersManagementUserListRegion(iocRepository.GetUserListControlWithoutParent());
            regionResetter.ClearViews(UserManagementDetailsRegionName);
        }

        /// <summary>
        /// Puts the remembered group detail view model into rename mode when the selected group
        /// asks to be renamed.
        /// </summary>
        private void LastSelectedUserGroupOnRenameEvent(object sender, EventArgs eventArgs)
        {
            lastUserGroupDetailViewModel.IsRenaming = true;
        }

        /// <summary>
        /// Puts the remembered user detail view model into rename mode when the selected user asks
        /// to be renamed.
        /// </summary>
        private void LastSelectedUserOnRenameEvent(object sender, EventArgs e)
        {
            lastUserDetailViewModel.IsRenaming = true;
        }
    }
}

/*
 * Drives the user-management screen from one tree selection, with the user and group model
 * collections as its two sources. Both collections are wrapped on first use into view-model
 * collections, and the constructor puts visibility filters on their default collection views.
 * Setting SelectedItem finds the user models that belong to the new selection and builds a fresh
 * user list from them. It then has the view manager show that list and the detail view that fits
 * the selected item, and finally re-evaluates group containment. Groups read the selected user
 * through GetUser, and users read the selected group through GetCurrentSelectedGroup.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserManagementViewModel
        : NotificationObject, IUserManagementViewModel
    {
        /// <summary>
        /// Matched against UserName with string.Equals, so the match is exact and case-sensitive.
        /// </summary>
        private const string UserAdministratorUserName = "Administrator";

        private readonly IUserViewManager userViewManager;
        private readonly IDynamicModelCollection userModels;
        private readonly IDynamicModelCollection groupModels;
        /// <summary>
        /// Factory that builds the group view-model collection from the group models and a delegate
        /// that returns the currently selected user model.
        /// </summary>
        private readonly Func<IDynamicModelCollection, Func<IDynamicModel>, IGroupViewModelCollection> createGroupViewModelCollection;
        private readonly ICollectionViewProvider collectionViewProvider;
        /// <summary>
        /// Factory that builds the user view-model collection from the user models and a delegate
        /// that returns the currently selected group.
        /// </summary>
        private readonly Func<IDynamicModelCollection, Func<IDynamicViewModel>, IUserViewModelCollection> createUserViewModelCollection;

        private object selectedItem;
        private IUserViewModelCollection userViewModelCollection;
        private IGroupViewModelCollection groupViewModelCollection;
        /// <summary>
        /// Replaced with a new list each time a selection yields user models; stays null until the
        /// first such selection.
        /// </summary>
        private IUserListViewModel usersOfSelectedTreeItem;

        public UserManagementViewModel(
            Tuple<IDynamicModelCollection, IDynamicModelCollection> userAndGroupModels,
            IUserViewManager userViewManager,
            Func<IDynamicModelCollection, Func<IDynamicModel>, IGroupViewModelCollection> createGroupViewModelCollection,
            ICollectionViewProvider collectionViewProvider,
            Func<IDynamicModelCollection, Func<IDynamicViewModel>, IUserViewModelCollection> createUserViewModelCollection)
        {
            this.createUserViewModelCollection = createUserViewModelCollection;
            this.collectionViewProvider = collectionViewProvider;
            this.createGroupViewModelCollection = createGroupViewModelCollection;
            // GetUser must be set before ApplyGroupFilter runs, because that call creates Groups
            // and passes it GetUser; if it were set later the collection would get null.
            GetUser = GetCurrentSelectedUser;
            this.userViewManager = userViewManager;
            // The model fields are assigned before the filter calls, since those calls create
            // Users and Groups from these fields.
            groupModels = userAndGroupModels.Item2;
            userModels = userAndGroupModels.Item1;

            ApplyGroupFilter();
            ApplyUserFilter();
        }

        public IUserListViewModel UsersOfSelectedTreeItem
        {
            get { return usersOfSelectedTreeItem; }
        }

        public IIdObject Id
        {
            get { throw new NotImplementedException(); }
        }

        public IUserViewModelCollection Users
        {
            get
            {
                // Created on first access, which is normally inside the constructor via
                // ApplyUserFilter, and reused from then on.
                if (userViewModelCollection == null)
                {
                    userViewModelCollection = createUserViewModelCollection(userModels, GetCurrentSelectedGroup);
                }
                return userViewModelCollection;
            }
        }

        public IGroupViewModelCollection Groups
        {
            get
            {
                // Created on first access, which is normally inside the constructor via
                // ApplyGroupFilter.
                if (groupViewModelCollection == null)
                {
                    groupViewModelCollection = createGroupViewModelCollection(groupModels, GetUser);
                }
                return groupViewModelCollection;
            }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Re-selecting the same object does nothing, so views are not rebuilt.
                if (selectedItem != value)
                {
                    selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    RaisePropertyChanged(() => UsersOfSelectedTreeItem);

                    // Null when the selection is neither a group nor the user collection; the
                    // current user list then stays as it is.
                    IServiceObjectReadOnlyCollection models = EvaluateCurrentModels(selectedItem);
                    if (models != null)
                    {
                        // The list gets EvaluateContainment as a callback, so it can refresh the
                        // group containment flags itself.
                        usersOfSelectedTreeItem = new UserManagementViewModelFactory()
                                .CreateUserListViewModel(models, groupModels, EvaluateContainment,
                                    GetCurrentSelectedGroup, userViewManager);
                        userViewManager.ShowUserList(usersOfSelectedTreeItem);
                    }
                    // These checks are separate ifs, not else-if, so each one is tested against
                    // the new value on its own.
                    if (value is UserViewModel)
                    {
                        userViewManager.ShowUserDetailView(value as UserViewModel, (IServiceObjectReadOnlyCollection)groupModels);
                    }
                    // Selecting the group collection node shows the parentless list and clears the
                    // details region.
                    if (value is GroupViewModelCollection)
                    {
                        userViewManager.ShowNothingSelectionNotification();
                    }
                    if (value is GroupViewModel)
                    {
                        userViewManager.ShowUserGroupDetailView(value as GroupViewModel, Users);
                        // Marks each user as in or out of the selected group, so the group detail
                        // view can reflect membership.
                        EvaluateUserContainment((GroupViewModel)value);
                    }
                    // Runs on every real selection change, so group containment always follows the
                    // newly selected user or list.
                    EvaluateContainment();
                }
            }
        }

        private Func<IDynamicModel> GetUser { get; set; }

        public void SelectUserAdministrator()
        {
            // Selecting the user collection rebuilds the list from all user models, and the next
            // line depends on that list. If no user is named Administrator, SelectedUser becomes
            // null.
            SelectedItem = Users;
            UsersOfSelectedTreeItem.SelectedUser = UsersOfSelectedTreeItem.Users.FirstOrDefault(u => u.UserName.Equals(UserAdministratorUserName));
        }

        /// <summary>
        /// A group yields its association collection named by QualifiedNames.PsAssignGroup, the
        /// user collection yields all user models, and anything else yields null.
        /// </summary>
        private IServiceObjectReadOnlyCollection EvaluateCurrentModels(object selectedTreeItem)
        {
            IServiceObjectReadOnlyCollection models = null;
            if (selectedTreeItem is GroupViewModel)
            {
                models = ((GroupViewModel)selectedTreeItem).Model.GetAssociationCollection(QualifiedNames.PsAssignGroup);
            }
            else if (selectedTreeItem is UserViewModelCollection)
            {
                models = ((UserViewModelCollection)selectedTreeItem).Models;
            }
            return models;
        }

        private void ApplyGroupFilter()
        {
            ICollectionView collectionView = collectionViewProvider.GetDefaultView(Groups);
            collectionView.Filter = FilterMethodGroups;
        }

        /// <summary>
        /// Null items and items that are not GroupViewModel are hidden; other items follow their
        /// Visible flag.
        /// </summary>
        private bool FilterMethodGroups(object predicateObject)
        {
            if (predicateObject == null)
            {
                return false;
            }

            GroupViewModel groupViewModel = predicateObject as GroupViewModel;
            return groupViewModel != null && (groupViewModel.Visible);
        }

        private void EvaluateContainment()
        {
            foreach (IGroupViewModel groupViewModel in Groups)
            {
                groupViewModel.EvaluateContainment();
            }
        }

        private GroupViewModel GetCurrentSelectedGroup()
        {
            // Null unless a GroupViewModel is selected.
            return SelectedItem as GroupViewModel;
        }

        private void EvaluateUserContainment(GroupViewModel groupViewModel)
        {
            foreach (IUserViewModel userViewModel in Users)
            {
                userViewModel.EvaluateContainment(groupViewModel);
            }
        }

        /// <summary>
        /// Returns null until a user list has been built, because only the list knows which user is
        /// selected.
        /// </summary>
        private IDynamicModel GetCurrentSelectedUser()
        {
            if (usersOfSelectedTreeItem != null)
            {
                return usersOfSelectedTreeItem.GetSelectedUserModel();
            }
            return null;
        }

        private void ApplyUserFilter()
        {
            ICollectionView collectionView = collectionViewProvider.GetDefaultView(Users);
            collectionView.Filter = FilterMethodUsers;
        }

        /// <summary>
        /// Same rule as FilterMethodGroups, applied to UserViewModel.
        /// </summary>
        private bool FilterMethodUsers(object predicateObject)
        {
            if (predicateObject == null)
            {
                return false;
            }

            UserViewModel userViewModel = predicateObject as UserViewModel;
            return userViewModel != null && (userViewModel.Visible);
        }

    }
}

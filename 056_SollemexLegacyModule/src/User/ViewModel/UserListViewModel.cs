/*
 * User list view model. It wraps the user models in a UserViewModelCollection and filters the
 * default collection view down to visible users. On each selection it asks the view manager to
 * show that user's details together with the group collection, then invokes the injected
 * containment callback.
 */
using System;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserListViewModel : IUserListViewModel
    {
        private readonly IUserViewManager userViewManager;
        private readonly Action evaluateContainment;
        private readonly IServiceObjectReadOnlyCollection userModelCollection;
        private readonly IServiceObjectReadOnlyCollection userGroupModelCollection;
        private IUserViewModel selectedUser;

        private IDynamicViewModelCollection<IUserViewModel> users;

        public UserListViewModel(IServiceObjectReadOnlyCollection userModelCollection, IUserViewManager userViewManager, IServiceObjectReadOnlyCollection userGroupModelCollection, Action evaluateContainment)
        {
            this.evaluateContainment = evaluateContainment;

            this.userModelCollection = userModelCollection;
            this.userViewManager = userViewManager;
            this.userGroupModelCollection = userGroupModelCollection;

            // Reading the default view here also forces Users to be created, so the filter is in
            // place before any binding reads the list.
            ApplyUserFilter();
        }

        public IDynamicViewModelCollection<IUserViewModel> Users
        {
            get
            {
                if (users == null)
                {
                    // Users are built with a user delegate that always returns null.
                    users = new UserViewModelCollection(userModelCollection as IDynamicModelCollection, () => null);
                }

                return users;
            }
        }

        public IUserViewModel SelectedUser
        {
            get { return selectedUser; }
            set
            {
                selectedUser = value;

                // Runs on every assignment, including null or the same user again; the detail view
                // is updated before the containment callback runs.
                userViewManager.ShowUserDetailView(selectedUser, userGroupModelCollection);

                evaluateContainment();
            }
        }

        public IDynamicModel GetSelectedUserModel()
        {
            if (SelectedUser != null)
            {
                return SelectedUser.Model;
            }

            return null;
        }

        private void ApplyUserFilter()
        {
            ListCollectionView userListCollectionView = GetListCollectionViewUsers();
            // The filter is set on the default view, so it applies to every binding that uses that
            // view of Users.
            userListCollectionView.Filter = FilterMethodUsers;
        }

        private bool FilterMethodUsers(object predicateObject)
        {
            if (predicateObject == null)
            {
                return false;
            }

            var user = predicateObject as UserViewModel;

            // Items that are not UserViewModel instances are hidden, as are users whose Visible is
            // false.
            return user != null && user.Visible;
        }

        private ListCollectionView GetListCollectionViewUsers()
        {
            // Throws InvalidCastException if the default view is not a ListCollectionView.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(Users);
        }
    }
}

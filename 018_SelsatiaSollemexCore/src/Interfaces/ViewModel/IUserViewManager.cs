/*
 * Declares calls that show group, user and user-list views; one list overload builds from user and
 * group collections, the other shows an existing list view model.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface IUserViewManager
    {
        #region Public Methods

        void ShowUserGroupDetailView(IGroupViewModel groupViewModel, IUserViewModelCollection groups);

        void ShowUserDetailView(IUserViewModel userViewModel, IServiceObjectReadOnlyCollection usergroupCollection);

        /// <summary>
        /// Returns an IUserListViewModel, the same type the other ShowUserList overload accepts.
        /// </summary>
        IUserListViewModel ShowUserList(IServiceObjectReadOnlyCollection users, IServiceObjectReadOnlyCollection groups, System.Action evaluateContainment, System.Func<Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel.IDynamicViewModel> groupProvider);

        void ShowUserList(IUserListViewModel userlistViewModel);

        void ShowNothingSelectionNotification();

        #endregion
    }
}

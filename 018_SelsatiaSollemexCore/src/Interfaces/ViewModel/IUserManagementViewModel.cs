using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a UserManagementViewModel instance
    /// </summary>
    public interface IUserManagementViewModel : IViewModel, INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        ///     Gets the selected item of the tree.
        /// </summary>
        /// <remarks>It is an usual object, because It could be a IUserViewModelCollection or a IGroupViewModelCollection.</remarks>
        object SelectedItem { get; set; }

        /// <summary>
        ///     Gets the users collection.
        /// </summary>
        IUserViewModelCollection Users { get; }

        /// <summary>
        ///     Gets the usergroups collection.
        /// </summary>
        IGroupViewModelCollection Groups { get; }

        /// <summary>
        /// List of users for the item selected in the tree, which can be either the user or the
        /// group collection.
        /// </summary>
        IUserListViewModel UsersOfSelectedTreeItem { get; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Selects the user administrator.
        /// </summary>
        void SelectUserAdministrator();

        #endregion
    }
}

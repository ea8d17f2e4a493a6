using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// ViewModel interface to serve a UsersOfGroupViewModel instance.
    /// </summary>
    public interface IUserListViewModel
    {
        #region Public Properties
        /// <summary>
        /// Gets the users collection.
        /// </summary>
        IDynamicViewModelCollection<IUserViewModel> Users { get; }

        /// <summary>
        /// Gets or Sets the selected user in the list.
        /// </summary>
        IUserViewModel SelectedUser { get; set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Gets the selected user model.
        /// </summary>
        /// <returns></returns>
        IDynamicModel GetSelectedUserModel();

        #endregion
    }
}

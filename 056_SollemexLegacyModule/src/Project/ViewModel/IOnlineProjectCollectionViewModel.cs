namespace Sollemex.LegacyModule.Project.ViewModel
{
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    using Sollemex.LegacyModule.Contracts.Project;

    /// <summary>
    /// The OnlineProjectCollectionViewModel interface.
    /// </summary>
    public interface IOnlineProjectCollectionViewModel
    {
        #region Public Methods and Operators
        /// <summary>
        /// Provides information about the available projects on Startup of the application.
        /// </summary>
        void HandleStartUpInformation();
        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets the remove from list command.
        /// </summary>
        ICommand RemoveFromListCommand { get; }

        /// <summary>
        ///   Gets the projects.
        /// </summary>
        IDynamicViewModelCollection<IProjectViewModel> Projects { get; }

        /// <summary>
        ///   Gets the delete project command.
        /// </summary>
        ICommand DeleteProjectCommand { get; }

        /// <summary>
        ///   Gets the import project command.
        /// </summary>
        ICommand ImportProjectCommand { get; }
        #endregion
    }
}

namespace Sollemex.LegacyModule.Common.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    /// <summary>
    /// The settings view model interface.
    /// </summary>
    public interface ISettingsViewModel
    {
        #region Public Properties

        /// <summary>
        ///   Gets the service uris.
        /// </summary>
        ObservableCollection<string> ServiceUris { get; }

        /// <summary>
        ///   Gets or sets the service uri.
        /// </summary>
        string ServiceUri { get; set; }

        /// <summary>
        ///   Gets the add new url command.
        /// </summary>
        ICommand AddNewUrlCommand { get; }

        /// <summary>
        ///   Gets or sets the new service url.
        /// </summary>
        string NewServiceUrl { get; set; }

        #endregion
    }
}

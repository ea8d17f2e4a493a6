namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// <see cref="ILicenseManagerViewModel"/> provides all license informations.
    /// </summary>
    public interface ILicenseManagerViewModel
    {
        /// <summary>
        /// Gets all license items.
        /// </summary>
        IObservableCollection<ILicenseItemViewModel> LicenseItems { get; }

        /// <summary>
        /// Gets or sets the selected license item.
        /// </summary>
        ILicenseItemViewModel SelectedItem { get; set; }

        /// <summary>
        /// Gets the navigate to selsatia app shop command.
        /// </summary>
        ICommand NavigateToSelsatiaAppShop { get; }

        /// <summary>
        /// Gets the import license file command.
        /// </summary>
        ICommand ImportLicenseFileCommand { get; }

        /// <summary>
        /// Gets the delete license file command.
        /// </summary>
        ICommand DeleteLicenseFilesCommand { get; }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace Sollemex.LegacyModule.Project
{
    using System.ComponentModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// The OpenProjectViewModelInterface interface.
    /// </summary>
    public interface IOpenedProjectViewModel : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the open project master data command.
        /// </summary>
        RelayCommand OpenProjectMasterDataCommand { get; }

        /// <summary>
        /// Gets the Model.
        /// </summary>
        IDynamicModel Model { get; }
    }
}

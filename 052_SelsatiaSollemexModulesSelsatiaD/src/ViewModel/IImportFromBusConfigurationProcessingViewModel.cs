namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Windows.Media;

/// <summary>
/// Progress view shown while a configuration is imported from the bus; it adds the device logo and
/// a constructed project tile to the base processing view.
/// </summary>
public interface IImportFromBusConfigurationProcessingViewModel : IProcessingViewModel
{
    /// <summary>
    /// Soure for bitmap diaplyed as the logo of the device being imported from the bus
    /// </summary>
    ImageSource DeviceBitmap { get; }

    /// <summary>
    /// View model for setting up a "constructed" project tile
    /// </summary>
    IProjectTileDummyViewModel ProjectTileDummyViewModel { get; }
}

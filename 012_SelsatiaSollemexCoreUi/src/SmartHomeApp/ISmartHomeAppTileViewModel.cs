using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    /// <summary>
    /// The smart home app tile of the project overview.
    /// </summary>
    public interface ISmartHomeAppTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}

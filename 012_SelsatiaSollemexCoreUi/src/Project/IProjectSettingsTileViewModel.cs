using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// The project settings tile of the project overview.
    /// </summary>
    public interface IProjectSettingsTileViewModel : ITileViewModel, IQuickNavigationItemViewModel
    {
    }
}

using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels
{
    /// <summary>
    /// The visualization entry of the project-scope application settings (implemented by the
    /// visualization module's VisualizationSettingsViewModel).
    /// </summary>
    public interface IVisualizationSettingsViewModel : IProjectScopeApplicationSettingViewModel
    {
        IVisualizationApplicationSettingsModel ProjectSettingModel { get; }
    }
}

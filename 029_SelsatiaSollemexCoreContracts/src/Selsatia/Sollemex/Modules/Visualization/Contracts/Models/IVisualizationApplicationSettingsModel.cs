using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Models
{
    /// <summary>
    /// The project's visualization application setting (implemented by the visualization module's VisualizationProjectSettingModel).
    /// </summary>
    public interface IVisualizationApplicationSettingsModel : IApplicationSettingsModel
    {
    }
}

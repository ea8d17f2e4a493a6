/*
 * Provides the visualization settings type as a project setting model that adds nothing beyond its
 * base class and interface.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class VisualizationProjectSettingModel : ProjectSettingModel, IVisualizationApplicationSettingsModel
    {
        public VisualizationProjectSettingModel(IIdObject idObject) : base(idObject)
        {
        }
    }
}

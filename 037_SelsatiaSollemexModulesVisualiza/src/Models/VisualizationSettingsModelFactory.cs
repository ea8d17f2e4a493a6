/*
 * Creates visualization settings models that start active and take the settings id as their entity
 * name; e.g. Create(id, "x") returns IsActive true and EntityName "x".
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class VisualizationSettingsModelFactory : IApplicationSettingsModelFactory<IVisualizationApplicationSettingsModel>
    {
        public IVisualizationApplicationSettingsModel Create(IIdObject idObject, string settingsId)
        {
            return new VisualizationProjectSettingModel(idObject)
            {
                IsActive = true,
                EntityName = settingsId,
            };
        }
    }
}

/*
 * Creates scene application settings models, returning a new ScenesProjectSettingModel on every
 * call.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class ScenesApplicationSettingsModelFactory : IApplicationSettingsModelFactory<IScenesApplicationSettingsModel>
    {
        /// <summary>
        /// The settings id is stored as EntityName, and every new model starts active.
        /// </summary>
        public IScenesApplicationSettingsModel Create(IIdObject idObject, string settingsId) => new ScenesProjectSettingModel(idObject)
        {
            EntityName = settingsId,
            IsActive = true,
        };
    }
}

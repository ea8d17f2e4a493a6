/*
 * Creates module settings models for an identity and a settings id; every new model starts
 * inactive and takes the settings id as its entity name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.ModuleSettings.Model;

namespace Selsatia.Sollemex.Core.ModuleSettings
{
    public class ModuleSettingsModelFactory : IModuleSettingsModelFactory<IModuleSettingsModel>
    {
        public IModuleSettingsModel Create(IIdObject idObject, string settingsId)
        {
            return new ModuleSettingsModel(idObject) { IsActive = false, EntityName = settingsId };
        }
    }
}

/*
 * Generic factory that creates a module settings model of one fixed type from an id object and a
 * settings id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public interface IModuleSettingsModelFactory<TModuleSettingsModel> where TModuleSettingsModel : IModuleSettingsModel
    {
        TModuleSettingsModel Create(IIdObject idObject, string settingsId);
    }
}

/*
 * Non-generic repository for module settings. It returns all of them as an observable collection,
 * or one setting looked up by its id. The generic single-model repository extends this contract.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public interface IModulesSettingsRepository
    {
        IObservableCollection<IModuleSettingsModel> GetModulesSettings();
        IModuleSettingsModel GetModuleSetting(string settingId);
    }
}

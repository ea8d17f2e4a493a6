/*
 * Creates the functional channels settings model for a given id object, using the settings id as
 * its entity name.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

    public class FunctionalChannelsSettingsModelFactory : IModuleSettingsModelFactory<IFunctionalChannelsSettingsModel>
    {
        public IFunctionalChannelsSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // New models start active, so FunctionalChannelsSettingsViewModel.IsChangeAble then
            // follows the application observer rather than being true outright.
            return new FunctionalChannelsSettingsModel(idObject) { IsActive = true, EntityName = settingsId };
        }
    }
}

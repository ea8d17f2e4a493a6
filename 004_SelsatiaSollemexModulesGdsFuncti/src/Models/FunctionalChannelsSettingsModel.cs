/*
 * Settings model for the functional channels module; it adds nothing to ModuleSettingsModel and
 * only passes the id object to the base constructor.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

    public class FunctionalChannelsSettingsModel : ModuleSettingsModel, IFunctionalChannelsSettingsModel
    {
        public FunctionalChannelsSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}

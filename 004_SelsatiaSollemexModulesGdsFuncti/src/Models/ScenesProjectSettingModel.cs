/*
 * Scene settings model that takes everything from ProjectSettingModel and only adds the
 * IScenesApplicationSettingsModel contract.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class ScenesProjectSettingModel : ProjectSettingModel, IScenesApplicationSettingsModel
    {
        public ScenesProjectSettingModel(IIdObject idObject) : base(idObject)
        {
        }

    }
}

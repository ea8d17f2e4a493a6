/*
 * Timer settings model with no members of its own. It inherits ProjectSettingModel and adds the
 * ITimerApplicationSettingsModel contract.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class TimerProjectSettingModel : ProjectSettingModel, ITimerApplicationSettingsModel
    {
        public TimerProjectSettingModel(IIdObject idObject) : base(idObject)
        {
        }

    }
}

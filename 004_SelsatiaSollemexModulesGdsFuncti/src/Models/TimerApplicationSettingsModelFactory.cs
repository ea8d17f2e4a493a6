/*
 * Timer counterpart of the scene settings factory, returning a new TimerProjectSettingModel on
 * every call.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class TimerApplicationSettingsModelFactory : IApplicationSettingsModelFactory<ITimerApplicationSettingsModel>
    {
        /// <summary>
        /// The id object goes to the constructor, settingsId is stored as EntityName, and IsActive
        /// starts as true.
        /// </summary>
        public ITimerApplicationSettingsModel Create(IIdObject idObject, string settingsId) => new TimerProjectSettingModel(idObject)
        {
            EntityName = settingsId,
            IsActive = true
        };
    }
}

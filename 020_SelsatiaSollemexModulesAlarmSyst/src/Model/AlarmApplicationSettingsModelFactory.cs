/*
 * Builds the alarm module's application settings model: each Create call returns a new
 * AlarmProjectSettingModel for the given id object, already marked active and named after the
 * settings id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class AlarmApplicationSettingsModelFactory : IApplicationSettingsModelFactory<IAlarmApplicationSettingsModel>
    {
        public IAlarmApplicationSettingsModel Create(IIdObject idObject, string settingsId)
        {
            return new AlarmProjectSettingModel(idObject) { IsActive = true, EntityName = settingsId };
        }
    }
}

/*
 * Alarm project setting model that extends ProjectSettingModel with a single settable flag,
 * UseFourSecurityAreas.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class AlarmProjectSettingModel : ProjectSettingModel, IAlarmApplicationSettingsModel
    {
        public AlarmProjectSettingModel(IIdObject idObject)
            : base(idObject)
        {
        }

        /// <summary>
        /// An auto-property, so unlike the alarm sub device properties it keeps its value in a
        /// compiler-generated field.
        /// </summary>
        public bool UseFourSecurityAreas { get; set; }
    }
}

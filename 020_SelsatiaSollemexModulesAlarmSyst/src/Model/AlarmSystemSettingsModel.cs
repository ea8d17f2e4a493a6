/*
 * Defines the alarm system's module settings model, which adds one flag to the base settings, and
 * a factory that builds it with the settings id as entity name and the module marked active.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

    public class AlarmSystemSettingsModel : ModuleSettingsModel, IAlarmSystemSettingsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSystemSettingsModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The id Object.
        /// </param>
        public AlarmSystemSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public bool UseFourSecurityAreas { get; set; }
    }

    public class AlarmSystemSettingsModelFactory : IModuleSettingsModelFactory<IAlarmSystemSettingsModel>
    {
        public IAlarmSystemSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // UseFourSecurityAreas is not set here, so new settings from this factory start with
            // it false.
            return new AlarmSystemSettingsModel(idObject) { IsActive = true, EntityName = settingsId };
        }
    }
}

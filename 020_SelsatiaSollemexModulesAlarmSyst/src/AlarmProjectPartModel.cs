namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    /// <summary>The alarm project part model.</summary>
    public class AlarmProjectPartModel : ProjectPartModel, IAlarmSystemSettingsModel
    {
        /// <summary>
        ///    Initializes a new instance of the <see cref="AlarmProjectPartModel" /> class.
        /// </summary>
        /// <param name="idObject">The id object</param>
        public AlarmProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
            // A new model is always marked as an alarm system with VDS conformity off. The
            // predicate in EnsureRequiredEntitiesExist looks the settings up by this system type.
            this.SystemType = SystemTypeEnum.Alarm;
            this.EntityName = "Alarm System Settings";
            this.VdsConformity = false;
        }

        /// <inheritdoc />
        public bool VdsConformity { get; set; }

        /// <inheritdoc />
        public bool SecurityGuard { get; set; }

        /// <inheritdoc />
        public bool UseKnx { get; set; }
    }
}

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

    /// <summary>
    /// An interface for all properties and methods that are public for the <see cref="AlarmSystemSettingsViewModel"/>.
    /// </summary>
    public interface IAlarmSystemSettingsViewModel : IProjectScopeTabViewModel
    {
        /// <summary>
        /// Gets a value indicating whether the model supports VDS.
        /// </summary>
        bool VdsConformityChangable { get; }

        /// <summary>
        /// Gets the model.
        /// </summary>
        IAlarmSystemSettingsModel Model { get; }

        /// <summary>
        /// Gets the project part.
        /// </summary>
        IAlarmSystemProjectPartModel ProjectPartModel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether use VDS conformity.
        /// </summary>
        bool VdsConformity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether use security guard.
        /// </summary>
        bool SecurityGuard { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether use KNX.
        /// </summary>
        bool UseKnx { get; set; }
    }
}

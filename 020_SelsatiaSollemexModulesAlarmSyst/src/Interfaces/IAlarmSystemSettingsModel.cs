namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// An interface for all properties and methods that are public for the <see cref="AlarmSystemSettingsViewModel"/>.
    /// </summary>
    public interface IAlarmSystemSettingsModel : IModuleSettingsModel
    {
        /// <summary>
        /// Gets or sets the value which indicates whether use four security areas.
        /// </summary>
        bool UseFourSecurityAreas { get; set; }
    }
}

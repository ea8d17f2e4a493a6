namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the settings of a device.
    /// </summary>
    public interface IDeviceSettings
    {
        /// <summary>
        /// Gets a value indicating whether the device has a key assignment.
        /// </summary>
        bool? KeyAssignment { get; }

        /// <summary>
        /// Gets the key lighting configuration.
        /// </summary>
        ISettingLighting Lighting { get; }

        /// <summary>
        /// Gets the temperature configuration.
        /// </summary>
        ISettingTemperature Temperature { get; }
    }
}

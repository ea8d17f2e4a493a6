namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the lighting settings of a device.
    /// </summary>
    public interface ISettingLighting
    {
        /// <summary>
        /// Gets a value indicating whether the device has key lighting.
        /// </summary>
        bool? Keyboard { get; }

        /// <summary>
        /// Gets a value indicating whether the device has display lighting.
        /// </summary>
        bool? Display { get; }

        /// <summary>
        /// Gets a value indicating whether the device has usage led lighting.
        /// </summary>
        bool? UsageLed { get; }
    }
}

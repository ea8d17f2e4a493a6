namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the installation information of a device.
    /// </summary>
    public interface IDeviceInstallation
    {
        /// <summary>
        /// Gets the installation height.
        /// </summary>
        double? Height { get; }

        /// <summary>
        /// Gets the position.
        /// </summary>
        string Position { get; }
    }
}

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Describes a KNX terminal device.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the type identifier.
        /// </summary>
        int? TypeId { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the default priority identifier.
        /// </summary>
        int? DefaultPriorityId { get; }

        /// <summary>
        /// Gets the frame group.
        /// </summary>
        string FrameGroup { get; }

        /// <summary>
        /// Gets the display configuration.
        /// </summary>
        string Display { get; }

        /// <summary>
        /// Gets the installation information.
        /// </summary>
        IDeviceInstallation Installation { get; }

        /// <summary>
        /// Gets the device settings.
        /// </summary>
        IDeviceSettings Settings { get; }

        /// <summary>
        /// Gets the rockers.
        /// </summary>
        IEnumerable<IRocker> Rockers { get; }
    }
}

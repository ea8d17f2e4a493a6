namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    using System;

    /// <summary>
    /// Describes a device identifier
    /// </summary>
    public interface IDeviceIdentifier
    {
        /// <summary>
        /// Gets the required minimum package version of this device type.
        /// </summary>
        Version MinVersion { get; }

        /// <summary>
        /// Gets the package type of this device type.
        /// </summary>
        string PackageType { get; }
    }
}

using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package information model.
    /// </summary>
    public interface IPackageInformation : IPackageData
    {
        /// <summary>
        /// get only firmware Version for display
        /// e.g. V1.0
        /// </summary>
        /// <value>
        /// The firmware version short.
        /// </value>
        string FirmwareVersionShort { get; }

        /// <summary>
        /// Gets the hardware index.
        /// </summary>
        /// <value>
        /// The hardware index.
        /// </value>
        int HardwareIndex { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the obvobex configuration minimum version.
        /// </summary>
        /// <value>
        /// The obvobex configuration minimum version.
        /// </value>
        Version ObvobexConfigurationMinVersion { get; }

        /// <summary>
        /// Gets the logical device system type {KNX, KNX_BCU}.
        /// </summary>
        /// <value>
        /// The type of the system.
        /// </value>
        SystemTypeEnum SystemType { get; }
    }
}

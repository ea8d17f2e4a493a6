using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Contains the full unique information to get an <see cref="IPackageModelBase"/> for an online device.
    /// </summary>
    public interface IPackageData
    {
        /// <summary>
        /// The package id.
        /// </summary>
        string PackageId { get; }

        /// <summary>
        /// Gets or sets the version (1.0) of the devices firmware.
        /// </summary>
        /// <value>
        /// The firmware version.
        /// </value>
        Version FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the device typename e.g. SELSATIA_OASE_DE.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        string Type { get; set; }
    }
}

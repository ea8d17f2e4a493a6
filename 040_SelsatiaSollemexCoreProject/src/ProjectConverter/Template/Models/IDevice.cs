namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Package;

    /// <summary>
    /// Describes a device model.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Gets the unique identifier of a <see cref="IDevice"/>.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the name of a source <see cref="IDevice"/>.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the required <see cref="IPackageModelBase.PackageId"/> of a source <see cref="IDevice"/>.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the minimum required firmware version of a device.
        /// </summary>
        Version Version { get; }
    }
}

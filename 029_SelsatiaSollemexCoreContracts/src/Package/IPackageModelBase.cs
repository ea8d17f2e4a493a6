namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// A common interface for package models.
    /// </summary>
    public interface IPackageModelBase
    {
        /// <summary>
        /// Gets a path carrying the package id of the device.
        /// </summary>
        string PackageId { get; }

        /// <summary>
        /// Gets the globally unique type urn.
        /// </summary>
        string TypeUrn { get; }

        /// <summary>
        /// Gets the logicalname template.
        /// </summary>
        /// <value>
        /// The logicalname template.
        /// </value>
        string LogicalNameTemplate { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }
    }
}

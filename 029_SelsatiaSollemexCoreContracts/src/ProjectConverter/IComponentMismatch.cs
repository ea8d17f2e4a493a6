namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes mismatch details of a missing package in repository access layer.
    /// </summary>
    public interface IComponentMismatch 
    {
        /// <summary>
        /// Gets the id of the host package.
        /// </summary>
        string HostingPackageId { get; }

        /// <summary>
        /// Gets the bus offset of the component that mismatched.
        /// </summary>
        string BusAddress { get; }

        /// <summary>
        /// Gets the type name of the string id that mismatched.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the semantic version of the package that was expected.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the raw line string with the information.
        /// </summary>
        string Line { get; }
    }
}

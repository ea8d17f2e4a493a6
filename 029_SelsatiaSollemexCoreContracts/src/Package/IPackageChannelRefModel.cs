using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines the package channel reference model.
    /// </summary>
    public interface IPackageChannelRefModel:IPackageModelBase, IPackageParameterHostModel, IPackageParameterSetsHostModel
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        string Id { get; }

        /// <summary>
        /// Gets the reference urn.
        /// </summary>
        /// <value>
        /// The reference urn.
        /// </value>
        string ReferenceUrn { get; }

        /// <summary>
        /// Gets the default icon.
        /// </summary>
        /// <value>
        /// The default icon.
        /// </value>
        int DefaultIcon { get; }

        /// <summary>
        /// Gets the number of channel reference models in collection.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets the dependencies.
        /// </summary>
        /// <value>
        /// The dependencies.
        /// </value>
        IEnumerable<IPackageParameterDependency> Dependencies { get; }
    }
}

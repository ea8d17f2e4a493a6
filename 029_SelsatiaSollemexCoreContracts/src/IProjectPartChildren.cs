using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Part of the view for a project.
    /// </summary>
    public interface IProjectPartChildren
    {
        /// <summary>
        /// Get the model collection with the specified name.
        /// </summary>
        /// <param name="collection">The qualified name of the collection.</param>
        /// <returns>The model collection.</returns>
        IServiceObjectReadOnlyCollection GetModelCollection(QualifiedName collection);

        /// <summary>
        /// Get the uri of the specified collection.
        /// </summary>
        /// <param name="collection">The qualified name of the collection.</param>
        /// <returns>The uri of the collection.</returns>
        Uri GetCollectionUri(QualifiedName collection);
        /// <summary>
        /// Returns the address information of the named collection as a sequence of T. The caller
        /// picks T, so the interface itself places no constraint on the element type. What happens
        /// when the name matches no collection depends on the implementation.
        /// </summary>
        IEnumerable<T> GetAddressInformationsCollection<T>(QualifiedName qualifiedName);
    }
}

using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Creates links between entities within the given project.
    /// </summary>
    public interface IAssociationCreationOperation
    {
        /// <summary>
        /// Entities must be associated with one another. This sometimes necessitates the creation of two-way links between the entities belonging to the project and the linked entities.
        /// </summary>
        /// <param name="convertedProject">The converted project.</param>
        /// <param name="createdObjects">Previously created entities.</param>
        /// <param name="repositoryWithCreatedItems">The repository with previously created items.</param>
        void EnsureConnections(IProject convertedProject, IDictionary<int, IServiceObject> createdObjects, IRepository repositoryWithCreatedItems);
    }
}

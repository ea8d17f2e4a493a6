using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Linked a component to devices that were already created.
    /// </summary>
    public interface IComponentCreationOperation
    {
        /// <summary>
        /// Creates the specified components and its linked entities.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <param name="createdObjects">Entities that were already mapped to their json index in the import.</param>
        /// <param name="repoWithNewItems">The repo with new items.</param>
        /// <returns>
        /// Entities that were created and mapped to their json index in the import.
        /// </returns>
        IDictionary<int, IServiceObject> Create(IEnumerable<IDevice> devices, IDictionary<int, IServiceObject> createdObjects, IRepository repoWithNewItems);
    }
}

using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Created function entities within devices.
    /// </summary>
    public interface IFunctionCreationOperation
    {
        /// <summary>
        /// Creates the specified converted project.
        /// </summary>
        /// <param name="projectModel">The converted project.</param>
        /// <param name="devices">The devices.</param>
        /// <param name="createdObjects">Entities that were already mapped to their json index in the import.</param>
        /// <param name="repoWithNewItems">The repo with new items.</param>
        /// <returns>Entities that were created and mapped to their json index in the import.</returns>
        IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<IDevice> devices, IDictionary<int, IServiceObject> createdObjects, IRepository repoWithNewItems);
    }
}

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Created that devices from the given json import.
    /// </summary>
    public interface IDeviceCreationOperation
    {
        /// <summary>
        /// Creates the specified converted project.
        /// </summary>
        /// <param name="projectModel">The converted project.</param>
        /// <param name="devices">The devices within the project.</param>
        /// <param name="repository">The repository where the created entities should be appended to.</param>
        /// <returns>Entities that were created and mapped to their json index in the import.</returns>
        IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<IDevice> devices, IRepository repository);
    }
}

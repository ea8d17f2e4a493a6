using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Marks persisted channel refs as active.
    /// </summary>
    public interface IChannelRefActivationOperation
    {
        /// <summary>
        /// Creates the specified converted project.
        /// </summary>
        /// <param name="convertedProject">The converted project.</param>
        /// <param name="createdObjects">The created objects.</param>
        /// <param name="repositoryWithCreatedItems">The repository with created items.</param>
        IDictionary<int, IServiceObject> Create(IProject convertedProject, IDictionary<int, IServiceObject> createdObjects, IRepository repositoryWithCreatedItems);
    }
}

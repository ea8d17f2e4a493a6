namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using System.Collections.Generic;

    /// <summary>
    /// Creates all elements in a project which could be edited with the typed element editors.
    /// </summary>
    public interface ITypedElementCreationOperation
    {
        /// <summary>
        /// Creates all typeds elements based on their definition
        /// </summary>
        /// <param name="projectModel">project that typed objects should be created for</param>
        /// <param name="typedElements">defines objects that should be created</param>
        /// <param name="repository">repository that holds the technical version of the project</param>
        /// <returns>All <see cref="IServiceObject"/>s that were created during this operation.</returns>
        IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<ITypedElement> typedElements, IRepository repository);

        /// <summary>
        /// Creates objects of type location. Skips every object where location already exists.
        /// </summary>
        /// <param name="projectModel">project that typed objects should be created for</param>
        /// <param name="zones">defines objects that should be created</param>
        /// <param name="repo">repository that holds the technical version of the project</param>
        /// <returns>All <see cref="IServiceObject"/>s that were created during this operation.</returns>
        IDictionary<int, IServiceObject> EnsureZones(IProjectModel projectModel, IEnumerable<ITypedElement> zones, IRepository repo);
    }
}

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Encapsulates all methods to define and create the project scope
    /// (<see cref="Selsatia.Sollemex.Core.Contracts.Projects.IUserModel"/>,
    /// <see cref="Selsatia.Sollemex.Core.Contracts.Projects.IDeviceModel"/>,
    /// <see cref="Selsatia.Sollemex.Core.Contracts.Projects.IKnxZoneModel"/>,
    /// <see cref="Selsatia.Sollemex.Core.Contracts.Projects.ISzeneModel"/>,
    /// <see cref="Selsatia.Sollemex.Core.Contracts.Projects.ILocationModel"/>).
    /// </summary>
    public interface IProjectScopeCreationOperation
    {
        /// <summary>
        /// Creates the project scope
        /// </summary>
        /// <param name="projectModel">created project</param>
        /// <param name="projectSettings">project settings</param>
        /// <param name="repository">repository with created project</param>
        void Create(IProjectModel projectModel, IProjectSettings projectSettings, IRepository repository);

        /// <summary>
        /// Update the project scope with created <see cref="IServiceObject"/>s
        /// </summary>
        /// <param name="projectModel"> project, that has been created earlier, which still consist of not furhter updated <see cref="IDeviceModel"/>s.</param>
        /// <param name="createdObjects">created <see cref="IServiceObject"/>s</param>
        /// <param name="repository">used repository</param>
        void Update(IProjectModel projectModel, IDictionary<int, IServiceObject> createdObjects, IRepository repository);
    }
}

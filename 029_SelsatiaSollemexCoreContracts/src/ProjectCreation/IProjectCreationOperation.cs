namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    
    /// <summary>
    /// Defines methods to create a project model out of
    /// <see cref="Selsatia.Sollemex.Core.Contracts.ProjectCreation.IProject"/> type
    /// </summary>
    public interface IProjectCreationOperation
    {
        /// <summary>
        /// Create Project with default name
        /// </summary>
        /// <param name="repo">target repostiory, where created project should be saved</param>
        /// <returns>Resulting project</returns>
        IProjectModel Create(IRepository repo);

        /// <summary>
        /// Create Project
        /// </summary>
        /// <param name="repo">target repostiory, where created project should be saved</param>
        /// <param name="projectName">Name of the created project</param>
        /// <returns>Resulting project</returns>
        IProjectModel Create(IRepository repo, string projectName);

        /// <summary>
        /// Create Project
        /// </summary>
        /// <param name="repo">target repostiory, where created project should be saved</param>
        /// <param name="projectName">Name of the created project</param>
        /// <param name="convertedProject">Converted project</param>
        /// <returns>Resulting project</returns>
        IProjectModel Create(IRepository repo, string projectName, IProject convertedProject);
    }
}

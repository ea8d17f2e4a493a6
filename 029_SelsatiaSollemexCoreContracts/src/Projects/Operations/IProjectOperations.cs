namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Creates a project
    /// </summary>
    public interface IProjectOperations
    {
        /// <summary>
        /// Creates a project and adds the created project into technical project
        /// </summary>
        /// <param name="name">Name of the project</param>
        /// <param name="repo">Repository to add technical project to</param>
        /// <param name="description">Description of project</param>
        /// <param name="isSyriTroProject">Is project Selsatia One or not</param>
        /// <param name="password">password of project</param>
        /// <param name="projectId">Id of project</param>
        /// <returns>Created project</returns>
        IProjectModel Create(string name, IRepository repo, string description = null, bool isSyriTroProject = false, string password = null, string projectId = null);
        
        /// <summary>
        /// Creates a project
        /// </summary>
        /// <param name="name">Name of the project</param>
        /// <param name="isSyriTroProject">Is project Selsatia One or not</param>
        /// <param name="projectId">Id of project</param>
        /// <param name="password">Password of project</param>
        /// <returns>Created Project</returns>
        IProjectModel Create(string name, bool isSyriTroProject = false, string projectId = null, string password = null);
    }
}

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using System.Collections.Generic;
    
    /// <summary>
    /// Creates the imported users in the project. The returned dictionary holds only objects
    /// created by this call, keyed by integer id, so callers can merge it with the results of other
    /// creation steps.
    /// </summary>
    public interface IUserCreationOperation
    {
        /// <summary>
        /// Creates the projects users
        /// </summary>
        /// <param name="projectModel">project that should get the users</param>
        /// <param name="users">users to create</param>
        /// <param name="repositoryWithNewItems">repository that holds the technical version of the project</param>
        /// <returns>Object that were newly created during this operation</returns>
        IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<IUser> users, IRepository repositoryWithNewItems);
    }
}

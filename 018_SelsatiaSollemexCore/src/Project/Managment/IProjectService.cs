/*
 * Exposes a collection of project models with update, create, delete and delete-all operations;
 * Create returns the model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project.Managment
{
    public interface IProjectService
    {
        ModelCollection<IProjectModel> Projects { get; }      
        
        void Update(IProjectModel project);
        /// <summary>
        /// The default argument is compiled into each caller, so changing it requires those callers
        /// to be rebuilt.
        /// </summary>
        IProjectModel Create(string projectname = "New Project");
        void Delete(IProjectModel projectModel);
        void DeleteAll();
    }
}

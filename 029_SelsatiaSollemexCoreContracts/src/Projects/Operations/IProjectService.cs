/*
 * Project store with an observable list of projects and operations to update, create, delete and
 * delete all; Create uses "New Project" when no name is given.
 */
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    public interface IProjectService
    {
        IObservableCollection<IProjectModel> Projects { get; }
        void Update(IProjectModel project);
        IProjectModel Create(string projectname = "New Project");
        void Delete(IProjectModel projectModel);
        void DeleteAll();
    }
}

/*
 * Holds the root collection of projects and routes project create, delete and update requests. The
 * constructor registers the URI of the Projects collection with the service object registration
 * and then fetches that collection from a short-lived repository. Each later delete or update
 * opens its own repository and disposes it when the call ends. Creation is handed straight to the
 * project operations.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.Managment
{
  public class ProjectService : NotifyBindableBase, IProjectService
  {
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof (ProjectService));
    private readonly IProjectOperations projectOperations;
    private readonly IRepositoryFactory repositoryFactory;

    public ProjectService(IRepositoryFactory repositoryFactory, IProjectOperations projectOperations, IServiceObjectRegistration serviceObjectRegistration)
    {
      this.repositoryFactory = repositoryFactory;
      this.projectOperations = projectOperations;

      using (var repository = this.repositoryFactory.CreateRepository())
      {
        const QualifiedName childQualifiedName = QualifiedName.Projects;
        // The Projects child URI is built under an empty parent id. It is registered before the
        // collection is fetched.
        var uri = IdObject.GetChildCollectionUri(string.Empty, childQualifiedName);
        serviceObjectRegistration.RegisterSingleCollection(uri);
        Projects = repository.GetCollection<IProjectModel>(uri);
      }
    }

    public IObservableCollection<IProjectModel> Projects { get; }

    public IProjectModel Create(string projectname = "New Project")
    {
      return projectOperations.Create(projectname);
    }

    public void Delete(IProjectModel projectModel)
    {
      using (var repository = repositoryFactory.CreateRepository())
      {
        Log.DebugFormat("delete project {0} with id {1}", projectModel, projectModel.Id);
        repository.DeleteAndSave(projectModel);
      }
    }

    public void DeleteAll()
    {
      using (var repository = repositoryFactory.CreateRepository())
      {
        // The loop walks a ToList snapshot, so it keeps a fixed list even if deleting changes
        // Projects while it runs. Each project is deleted and saved on its own.
        foreach (var projectModel in Projects.ToList())
        {
          repository.DeleteAndSave(projectModel);
        }
      }
    }

    public void Update(IProjectModel project)
    {
      using (var repository = repositoryFactory.CreateRepository())
      {
        repository.Update(project);
        // The save carries the update change-log key and the project's name as its localization
        // element.
        repository.SaveChanges("ChangeLogUpdateProject", false
                                   , new LocalizationElement(project.EntityName, false));
      }
    }
  }
}

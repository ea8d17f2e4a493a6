/*
 * Detects and applies newer library versions for the logic nodes placed on a project's logic
 * pages. IsUpdateAvailable asks the node library controller about each node's type and version,
 * unless expert mode forces an update. UpdateProject walks every page in one repository, passing a
 * dictionary keyed by full type name that records the version and file container id chosen for a
 * type, so only the first node of a type queries the library and updates the file container while
 * later nodes copy the recorded values. Nodes with no update and no runtime are removed with their
 * connections, then changes are saved once and the project may be closed.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollemex.LogicModule.Editor.Controller
{
    public class UpdateController : IUpdateController
    {
        private readonly IRepositoryFactory repositoryFactory;

        private readonly ILogicEditorRepositoryService repositoryService;
        private readonly Lazy<ICurrentProjectProvider> currentProject;
        private readonly INavigationRequestPerformer requestPerformer;
        private readonly Lazy<INodeLibraryController> nodeLibraryController;
        private readonly IExpertModeService expertModeService;

        public UpdateController(Lazy<INodeLibraryController> nodeLibraryController, IRepositoryFactory factory, ILogicEditorRepositoryService repositoryService, Lazy<ICurrentProjectProvider> currentProject, INavigationRequestPerformer requestPerformer, IExpertModeService expertModeService)
        {
            this.expertModeService = expertModeService;
            this.repositoryFactory = factory;
            this.repositoryService = repositoryService;
            this.currentProject = currentProject;
            this.requestPerformer = requestPerformer;
            this.nodeLibraryController = nodeLibraryController;
        }

        public bool IsUpdateAvailable()
        {
            // ForceUpdate short-circuits, so no page is inspected when it is set; otherwise Any
            // stops at the first page reporting an update.
            return expertModeService.ForceUpdate || repositoryService.RetrieveLogicPageModels().Any(IsUpdateAvailable);
        }

        public bool IsUpdateAvailable(LogicPageModel page)
        {
            // Each call opens and disposes its own repository, so the parameterless overload opens
            // one per page until a match is found.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var node in repository.GetChildCollection<INodeModel>(page, QualifiedName.LogicNodes))
                {
                    if (nodeLibraryController.Value.IsUpdateAvailable(node.FullTypeName, node.Version))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public void UpdateProject(bool closeProject = true)
        {
            // Maps a full type name to the new version and file container id; filled by
            // UpdateLogicNode and read by UpdateLogicPage for later nodes of the same type.
            var updatedTypes = new Dictionary<string, Tuple<string, string>>();
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var page in repositoryService.RetrieveLogicPageModels())
                {
                    UpdateLogicPage(repository, page, updatedTypes);
                }

                // All pages' updates and deletions are submitted in this single SaveChanges call.
                repository.SaveChanges("ProjectWasUpdated");
            }

            var projectProvider = this.currentProject;
            // The project is closed only when requested, and navigation to the user projects view
            // happens only if CloseProject reports success.
            if (closeProject && projectProvider != null && projectProvider.Value.CloseProject())
            {
                this.requestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion");
            }
        }

        public void UpdateLogicPage(IRepository repository, LogicPageModel page, Dictionary<string, Tuple<string, string>> updatedTypes)
        {
            // A missing repository or page is ignored silently rather than reported.
            if (repository == null || page == null)
            {

                return;
            }

            foreach (var node in repository.GetChildCollection<INodeModel>(page, QualifiedName.LogicNodes))
            {
                // A type already updated earlier in this run reuses the recorded version and
                // container id instead of asking the library again.
                if (updatedTypes != null && updatedTypes.ContainsKey(node.FullTypeName))
                {
                    node.Version = updatedTypes[node.FullTypeName].Item1;
                    node.FileContainerId = updatedTypes[node.FullTypeName].Item2;
                    repository.Update(node);
                }
                else
                {
                    // The callback binds this page and repository, so UpdateLogicNode can remove
                    // the node without knowing which page it sits on.
                    UpdateLogicNode(repository, updatedTypes, node, () => this.DeleteNodeAndConnections(node, repository, page));
                }
            }
        }

        public void UpdateLogicNode(IRepository repository, Dictionary<string, Tuple<string, string>> updatedTypes, INodeModel node, Action deleteNode)
        {
            if (repository == null || node == null)
            {
                return;
            }

            if (this.nodeLibraryController.Value.IsUpdateAvailable(node.FullTypeName, node.Version))
            {
                // The cast throws InvalidCastException if the library returns a metadata object of
                // another type.
                var metadataModel = (NodeMetadataModel)this.nodeLibraryController.Value.GetNewestNodeMetadataModel(node.FullTypeName);

                node.Version = metadataModel.NodePackage.Version;
                repository.Update(node);

                // File containers are addressed as a child collection of the logic model, so the
                // base URI is built from the logic model's id.
                var settingsBaseUri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(this.repositoryService.RetrieveLogicModel().Id.UriString, QualifiedName.FileContainers);
                var fileContainerModel = FileContainerController.UpdateFileContainer(repository, this.repositoryService.RetrieveFileContainer(node.FileContainerId), metadataModel, settingsBaseUri);

                // The container id and cache entry are set only when a dictionary is supplied and
                // the container update returned a model; Add throws on a duplicate key, which
                // UpdateLogicPage avoids by taking the cached branch for types already present.
                if (updatedTypes != null && fileContainerModel != null)
                {
                    node.FileContainerId = fileContainerModel.Id.Id;
                    updatedTypes.Add(node.FullTypeName, new Tuple<string, string>(metadataModel.NodePackage.Version, fileContainerModel.Id.Id));
                }
            }
            else if (deleteNode != null && node.NodeRuntime == null)
            {
                // A node with no update is deleted only when it has no runtime and a callback was
                // given; otherwise it is left unchanged.
                deleteNode();
            }
        }

        private void DeleteNodeAndConnections(INodeModel node, IRepository repository, LogicPageModel page)
        {
            // Materialized with ToList before any deletion, so the set stays fixed while
            // connections are removed and can be excluded in the check below.
            var deletedConnections =
                this.repositoryService.RetrieveLogicConnectionModels(page)
                    .Where(c => c.From == node.Id.Id || c.To == node.Id.Id).ToList();

            foreach (var toConnectionData in deletedConnections)
            {
                repository.Delete(toConnectionData);

                // Finds the node at the receiving end of this connection, if that node has a
                // runtime input of the same name currently marked connected.
                var toNode =
                    this.repositoryService.RetrieveLogicNodeModels(page)
                        .SingleOrDefault(
                            x =>
                                (x.Id.Id == toConnectionData.To)
                                && x.NodeRuntime != null
                                && x.NodeRuntime.Inputs.Any(i => i.Name == toConnectionData.ToName && i.IsConnected));

                if (toNode != null)
                {
                    var recordToDelete = deletedConnections.Select(id => id.Id.Id);
                    // The input is cleared only if no connection outside the deleted set still
                    // feeds the same input name on that node; for example, an input also fed by
                    // another node stays connected.
                    if (!this.repositoryService.RetrieveLogicConnectionModels(page).Any(
                        x => x.To == toConnectionData.To && x.ToName == toConnectionData.ToName && !recordToDelete.Contains(x.Id.Id)))
                    {
                        toNode.NodeRuntime.Inputs.Single(x => x.Name == toConnectionData.ToName).IsConnected = false;
                        repository.Update(toNode);
                    }
                }
            }

            // The node itself is removed last, after all of its connections.
            repository.Delete(node);
        }
    }
}

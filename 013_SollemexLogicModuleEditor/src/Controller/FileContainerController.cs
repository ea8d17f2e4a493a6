/*
 * Keeps file container records, which hold a node package's name, version and flash size, in step
 * with the logic nodes that use them. AddFileContainerIfNeeded looks up a newly added node's
 * package in the lazily resolved node library, rescanning once if needed. It then reuses a stored
 * container, or one already queued for creation in the caller's repository, before creating a new
 * one, and points the node at it. DeleteFileContainer works out which containers no remaining node
 * refers to after nodes or pages are deleted, and stages their deletion. Every change is only
 * staged on the repository passed in, and saving is left to the caller.
 */
namespace Sollemex.LogicModule.Editor.Controller
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Models;
    using log4net;
    using BatchItem = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.BatchItem;

    /// <summary>
    /// DotNet package controller.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Maintainability",
        "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Should be refactored when this controller will be updated.")]
    public class FileContainerController : IDisposable, IFileContainerController
    {
        /// <summary>
        /// Shared by all instances and written to when a node's package cannot be resolved.
        /// </summary>
        private static readonly ILog Log = Selsatia.Sollemex.Universal.Logging.EnUsLogManager.GetLogger(typeof(FileContainerController));
        private readonly ILogicEditorRepositoryService repositoryService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileContainerController"/> class.
        /// </summary>
        /// <param name="repositoryService">The repository service.</param>
        /// <param name="libraryController">The library controller.</param>
        public FileContainerController(ILogicEditorRepositoryService repositoryService, Lazy<INodeLibraryController> libraryController)
        {
            this.repositoryService = repositoryService;
            // Kept as a Lazy, so the node library is only created on first use inside
            // AddFileContainerIfNeeded.
            this.LibraryController = libraryController;
        }

        private Lazy<INodeLibraryController> LibraryController
        {
            get;
            set;
        }

        /// <summary>
        /// Updates the file container.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="model">The model.</param>
        /// <param name="newVersion">The new version.</param>
        /// <param name="fileContainerUri">The file container URI.</param>
        /// <returns>A file container model.</returns>
        public static FileContainerModel UpdateFileContainer(IRepository repository, FileContainerModel model, NodeMetadataModel newVersion, string fileContainerUri)
        {
            // If repository, model or newVersion is null, nothing is staged and null is returned.
            // fileContainerUri is not checked.
            if (model != null && repository != null && newVersion != null)
            {
                // The replacement gets a fresh id under fileContainerUri and copies name, version
                // and flash size from the new version's package. The old record is deleted rather
                // than edited, so nodes holding the old id are not touched here.
                var fileContainerModel = CreateNewFileContainer(fileContainerUri, newVersion.NodePackage);
                repository.Delete(model);
                repository.Create(fileContainerModel);
                return fileContainerModel;
            }

            return null;
        }

        /// <summary>
        /// Adds the file container if needed.
        /// </summary>
        /// <param name="addedNode">The added node.</param>
        /// <param name="repository">The repository.</param>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public void AddFileContainerIfNeeded(INodeModel addedNode, IRepository repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            // Returns early when stored containers cannot be retrieved, or when the node already
            // has a container id that is neither null nor the all-zero GUID string.
            if (this.repositoryService.RetrieveFileContainerModels() == null || (addedNode.FileContainerId != Guid.Empty.ToString() && addedNode.FileContainerId != null))
            {
                return;
            }

            // Library metadata matches only when both the node's full type name and its package
            // version match.
            INodeMetadataModel nodeMetadata = this.LibraryController.Value.LogicNodes.FirstOrDefault(node => addedNode.FullTypeName.Equals(node?.Type) && addedNode.Version.Equals(node?.NodePackage?.Version));
            if (nodeMetadata == null)
            {
                // The node metadata may not be available in the node library yet, so a rescan is executed first.
                // If no node metadata is found after the rescan either, the file container can't be added for this node.
                this.LibraryController.Value.RescanFiles().RunSynchronously();

                // Repeats the same lookup after the rescan. The rescan ran synchronously, so
                // LogicNodes already reflects it.
                nodeMetadata = this.LibraryController.Value.LogicNodes.FirstOrDefault(node => addedNode.FullTypeName.Equals(node?.Type) && addedNode.Version.Equals(node?.NodePackage?.Version));

                if (nodeMetadata == null)
                {
                    // The failure is logged rather than thrown. The node is left without a
                    // container id and is not updated in the repository.
                    Log.Error(string.Format(
                        CultureInfo.InvariantCulture,
                        "Could not find package information for the node {0} version {1}. Node package was not saved in the service.",
                        addedNode.FullTypeName,
                        addedNode.Version));
                    return;
                }
            }

            // A container is identified by package name plus version, so two versions of one
            // package get separate containers.
            var fileContainer = this.repositoryService.RetrieveFileContainerModels().FirstOrDefault(node => node.FileName == nodeMetadata.NodePackage.Name && node.FileVersion == nodeMetadata.NodePackage.Version);
            if (fileContainer == null)
            {
                // A container for the same package may already be queued in this unsaved batch,
                // for example when two nodes of one package are added together. Matching it among
                // the pending create operations avoids staging a second record. The callback
                // stores the match in fileContainer.
                repository.HasChange(item =>
                {
                    if (item.OperationType == OperationType.CreateEntity && item.Model is FileContainerModel)
                    {
                        FileContainerModel container = item.Model as FileContainerModel;
                        if (container.FileName == nodeMetadata.NodePackage.Name && container.FileVersion == nodeMetadata.NodePackage.Version)
                        {
                            fileContainer = container;
                            return true;
                        }
                    }

                    return false;
                });
            }

            if (fileContainer == null)
            {
                // New containers go into the FileContainers child collection of the logic model.
                var fileContainerUri = IdObject.GetChildCollectionUri(this.repositoryService.RetrieveLogicModel().Id.UriString, QualifiedName.FileContainers);
                fileContainer = CreateNewFileContainer(fileContainerUri, nodeMetadata.NodePackage);
                repository.Create(fileContainer);
            }

            // The node keeps only the container's Id.Id string. Staging the update lets the
            // reference be saved together with any container creation.
            addedNode.FileContainerId = fileContainer?.Id.Id;
            repository.Update(addedNode);
        }

        /// <summary>
        /// Deletes the file container.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="deletedItems">The deleted items.</param>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public void DeleteFileContainer(IRepository repository, IServiceObject[] deletedItems)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            // All unused ids are gathered before any deletion is staged.
            var unusedFileContainerIds = this.GetUnusedFileContainerIds(repository, deletedItems);
            foreach (var unusedFileContainerId in unusedFileContainerIds)
            {
                // Each container is fetched from the stored set by its id, and then its deletion
                // is staged.
                var fileContainer = this.repositoryService.RetrieveFileContainer(unusedFileContainerId);
                repository.Delete(fileContainer);
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="FileContainerController"/> is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private static FileContainerModel CreateNewFileContainer(string fileContainerUri, INodePackageModel nodePackage)
        {
            return new FileContainerModel(IdObject.CreateNewId(fileContainerUri))
            {
                FileName = nodePackage.Name,
                FileVersion = nodePackage.Version,
                FlashSize = nodePackage.FlashSize
            };
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                this.LibraryController = null;
            }
        }

        /// <summary>
        /// Node deletions take precedence. When the array holds any nodes, the deleted pages in it
        /// are not considered. When it holds neither nodes nor pages, an empty list is returned.
        /// </summary>
        private IEnumerable<string> GetUnusedFileContainerIds(IRepository repository, IList deletedItems)
        {
            // When node deletions are present, the container of each deleted node is checked and
            // any deleted pages in the same array are ignored.
            var deletedNodes = deletedItems.OfType<INodeModel>().ToArray();

            if (deletedNodes.Any())
            {
                // Distinct collapses the same container id when several deleted nodes report it.
                return deletedNodes.SelectMany(deletedNode => this.GetUnusedFileContainerIdsByDeletedNodes(repository, deletedNode)).Distinct().ToList();
            }

            var deletedLogicPages = deletedItems.OfType<LogicPageModel>().ToArray();
            if (deletedLogicPages.Any())
            {
                return this.GetUnusedFileContainerIdsByDeletedPage(repository, deletedLogicPages.ToList());
            }

            return new List<string>();
        }

        /// <summary>
        /// Yields the deleted node's container id only when no other node, compared by id, on any
        /// stored page still references it. The page scan stops at the first page that has such a
        /// user. Example: deleting node A with container C, while node B on another page also uses
        /// C, yields an empty list.
        /// </summary>
        private IEnumerable<string> GetUnusedFileContainerIdsByDeletedNodes(IRepository repository, INodeModel deletedNode)
        {
            var result = new List<string>();
            var isFileContainerUsed = false;
            var logicPageCollection = this.repositoryService.RetrieveLogicPageModels();
            foreach (LogicPageModel page in logicPageCollection)
            {
                // The deleted node itself is excluded by id, because it may still be present in
                // its page's node collection.
                isFileContainerUsed = repository.GetCollection<INodeModel>(IdObject.GetChildCollectionUri(page.Id.UriString, QualifiedName.LogicNodes)).Any(model => model.Id.Id != deletedNode.Id.Id && model.FileContainerId == deletedNode.FileContainerId);
                if (isFileContainerUsed)
                {
                    break;
                }
            }

            // Also reached when there are no stored pages, so the id is then always reported as
            // unused.
            if (!isFileContainerUsed)
            {
                result.Add(deletedNode.FileContainerId);
            }

            return result;
        }

        /// <summary>
        /// Collects the container ids of every node on the deleted pages, then drops any id still
        /// used by a node on a remaining page.
        /// </summary>
        private IEnumerable<string> GetUnusedFileContainerIdsByDeletedPage(IRepository repository, ICollection<LogicPageModel> deletedPage)
        {
            var result = new List<string>();

            foreach (var dp in deletedPage)
            {
                IObservableCollection<INodeModel> dpNodes = repository.GetCollection<INodeModel>(IdObject.GetChildCollectionUri(dp.Id.UriString, QualifiedName.LogicNodes));
                // Distinct applies within each page only, so the same id can be listed once for
                // each deleted page that uses it.
                result.AddRange(dpNodes.Select(n => n.FileContainerId).Distinct());
            }

            // Remaining pages are the stored pages not found in deletedPage, as judged by Contains
            // on the page models.
            foreach (var p in this.repositoryService.RetrieveLogicPageModels().Where(p => !deletedPage.Contains(p)))
            {
                IObservableCollection<INodeModel> pageNodes = repository.GetCollection<INodeModel>(IdObject.GetChildCollectionUri(p.Id.UriString, QualifiedName.LogicNodes));
                // Every id that a node on a remaining page still uses is dropped, each occurrence
                // of it.
                result.RemoveAll(id => pageNodes.Any(m => m.FileContainerId == id));
            }

            // Example: deleted page P uses containers C1 and C2, and a remaining page uses C2. The
            // result is just C1.
            return result;
        }
    }
}

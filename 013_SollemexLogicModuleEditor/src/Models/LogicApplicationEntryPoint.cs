/*
 * Gives the logic editor access to the current project's logic application. The constructor stores
 * the injected services and reads the project id. It then opens one repository to pick the first
 * application of type Logic and that application's first Logic child, and First throws if either
 * is missing. LogicPages is loaded from a fresh repository on first access, and the tag cloud is
 * built from it at that point. Dispose unloads the tag cloud and disposes the page collection.
 */
#region Using Directives

using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    internal class LogicApplicationEntryPoint : ILogicApplicationEntryPoint, IDisposable
    {
        /// <summary>
        /// Both this field and nodesCollectionUri are static, so every instance shares them;
        /// setting either URI on one entry point changes it for all.
        /// </summary>
        private static string connectionCollectionUri;

        private static string nodesCollectionUri;

        /// <summary>
        /// Cached page collection; null until LogicPages is first read.
        /// </summary>
        private IObservableCollection<LogicPageModel> logicPages;

        public LogicApplicationEntryPoint(
            ICurrentProjectProvider currentProject,
            IRepositoryFactory repositoryFactory,
            Lazy<INodeLibraryController> nodeLibraryController,
            global::Sollemex.LogicModule.Editor.Engine.IEditorNodeRuntimeFactory nodeRuntimeFactory,
            ILogicPageTagController logicPageTagController,
            DataPointFactory dataPointFactory)
        {
            RepositoryFactory = repositoryFactory;
            PageTagController = logicPageTagController;
            NodeLibraryController = nodeLibraryController;
            NodeRuntimeFactory = nodeRuntimeFactory;
            DataPointFactory = dataPointFactory;

            ProjectId = currentProject.GetCurrentProjectId();
            // This repository is disposed right after the two lookups; LogicPages opens its own.
            using (var repository = repositoryFactory.CreateRepository())
            {
                const ApplicationType applicationType = ApplicationType.Logic;

                LogicApplication = repository.GetCollection<IApplicationModel>(IdObject.GetChildCollectionUri(ProjectId.UriString, QualifiedName.Applications)).First(p => p.Type == applicationType);
                Logic = repository.GetChildCollection<ILogicModel>(LogicApplication, QualifiedName.Logic).First();
            }
        }

        public string ConnectionCollectionUri
        {
            get
            {
                return connectionCollectionUri;
            }

            set
            {
                // Null and unchanged values are ignored, so once set the URI cannot be reset to
                // null; NodesCollectionUri follows the same rule.
                if (value == null || connectionCollectionUri == value)
                {
                    return;
                }

                connectionCollectionUri = value;
            }
        }

        public IObservableCollection<LogicPageModel> LogicPages
        {
            get
            {
                // Repeated reads return the same collection without going to the repository again
                // or reloading tags.
                if (this.logicPages != null)
                {
                    return this.logicPages;
                }

                using (var repository = RepositoryFactory.CreateRepository())
                {
                    this.logicPages = repository.GetChildCollection<LogicPageModel>(Logic, QualifiedName.LogicPages);
                }

                PageTagController.LoadTagCloud(logicPages);

                return logicPages;
            }
        }

        private IApplicationModel LogicApplication { get; set; }

        private ILogicModel Logic { get; set; }

        public Lazy<INodeLibraryController> NodeLibraryController { get; private set; }

        public global::Sollemex.LogicModule.Editor.Engine.IEditorNodeRuntimeFactory NodeRuntimeFactory { get; private set; }

        public IRepositoryFactory RepositoryFactory { get; private set; }

        public DataPointFactory DataPointFactory { get; private set; }


        public string NodesCollectionUri
        {
            get
            {
                return nodesCollectionUri;
            }

            set
            {
                if (value == null || nodesCollectionUri == value)
                {
                    return;
                }

                nodesCollectionUri = value;
            }
        }

        public ILogicPageTagController PageTagController { get; private set; }

        public IIdObject ProjectId { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // Only the disposing path does any work.
            if (!disposing)
            {
                return;
            }

            // The next line reads LogicPages, so disposing an instance whose pages were never
            // loaded first fetches them from the repository and loads their tags.
            PageTagController.UnloadTagCloud();

            ((IDisposable)LogicPages).Dispose();
        }
    }
}

namespace Sollemex.LogicModule.Editor.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.Models;

    /// <summary>
    /// Controller class for logic page duplication.
    /// </summary>
    public class LogicPageDuplicationController : ILogicPageDuplicationController
    {
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly IEditorNodeRuntimeFactory nodeRuntimeFactory;
        private readonly IPropertyValidator nameValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicPageDuplicationController"/> class.
        /// </summary>
        /// <param name="logicEditorRepositoryService">The logic editor repository service.</param>
        /// <param name="nodeRuntimeFactory">The node runtime factory.</param>
        /// <param name="nameValidator">The name validator.</param>
        public LogicPageDuplicationController(ILogicEditorRepositoryService logicEditorRepositoryService, IEditorNodeRuntimeFactory nodeRuntimeFactory, IPropertyValidator nameValidator)
        {
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.nodeRuntimeFactory = nodeRuntimeFactory;
            this.NodesMapping = new Dictionary<string, string>();
            this.nameValidator = nameValidator;
        }

        internal Dictionary<string, string> NodesMapping { get; private set; }

        /// <summary>
        /// Duplicates connection.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="duplicatedUri">The duplicated URI.</param>
        /// <returns> The duplicated connections. </returns>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public IEnumerable<ConnectionModel> DuplicateConnections(LogicPageModel model, string duplicatedUri)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            var duplicatedConnections = new List<ConnectionModel>();
            var connections = this.logicEditorRepositoryService.RetrieveLogicConnectionModels(model);
            foreach (var connectionModel in connections)
            {
                // Each copy gets a new id in the connection collection under the target uri.
                var duplicatedConnection = new ConnectionModel(IdObject.CreateNewId(duplicatedUri, QualifiedName.LogicConnections));
                connectionModel.Copy(duplicatedConnection);
                // The indexer throws KeyNotFoundException unless DuplicateNodes has already run
                // for the same page and mapped both ends.
                duplicatedConnection.From = this.NodesMapping[connectionModel.From];
                duplicatedConnection.To = this.NodesMapping[connectionModel.To];
                duplicatedConnections.Add(duplicatedConnection);
            }

            return duplicatedConnections;
        }

        /// <summary>
        /// Duplicates the nodes.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="duplicatedUri">The duplicated URI.</param>
        /// <param name="preserveDatapoints">if set to <c>true</c> datapoints from the source model will be preserved. Otherwise they will be removed in the duplicated model.</param>
        /// <returns> The duplicated nodes. </returns>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public IEnumerable<INodeModel> DuplicateNodes(LogicPageModel model, string duplicatedUri, bool preserveDatapoints)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // The mapping is cleared on every call, so connections can only be copied for the page
            // whose nodes were copied last.
            this.NodesMapping.Clear();
            var nodes = this.logicEditorRepositoryService.RetrieveLogicNodeModels(model);
            var nodesToCopy = new List<INodeModel>();

            foreach (var nodeModel in nodes)
            {
                INodeModel copiedNode = new NodeModel(IdObject.CreateNewId(duplicatedUri, QualifiedName.LogicNodes));
                nodeModel.Copy(copiedNode, this.nodeRuntimeFactory, preserveDatapoints);
                // The copy starts with no container, so a later AddFileContainerIfNeeded links it
                // to a matching container or creates one.
                copiedNode.FileContainerId = null;
                this.NodesMapping.Add(nodeModel.Id.Id, copiedNode.Id.Id);
                nodesToCopy.Add(copiedNode);
            }

            // Runs as a second pass because links may point to nodes that come later in the page;
            // all new ids must be known before any are rewritten.
            foreach (var copiedNode in nodesToCopy)
            {
                if (!string.IsNullOrEmpty(copiedNode.PreviousNode))
                {
                    // Throws if the linked node is not on the same page, because only this page's
                    // nodes are in the mapping.
                    copiedNode.PreviousNode = this.NodesMapping[copiedNode.PreviousNode];
                }

                if (!string.IsNullOrEmpty(copiedNode.NextNode))
                {
                    copiedNode.NextNode = this.NodesMapping[copiedNode.NextNode];
                }

                if (!string.IsNullOrEmpty(copiedNode.ParentNode))
                {
                    copiedNode.ParentNode = this.NodesMapping[copiedNode.ParentNode];
                }
            }

            return nodesToCopy;
        }

        /// <summary>
        /// Duplicates a page.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="targetDevice">The target device identifier.</param>
        /// <returns>
        /// The duplicated logic page model.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public LogicPageModel DuplicatePage(LogicPageModel model, string targetDevice)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            var pages = this.logicEditorRepositoryService.RetrieveLogicPageModels();
            var duplicatedPage = new LogicPageModel(IdObject.CreateNewId(this.logicEditorRepositoryService.RetrieveLogicModel(), QualifiedName.LogicPages));
            model.Copy(duplicatedPage);
            // The name must differ from every existing page name on every device; the validator
            // derives one from the source name.
            duplicatedPage.Name = this.nameValidator.CreateValidValue(new HashSet<string>(pages.Select(x => x.Name)), model.Name);
            duplicatedPage.DeviceId = targetDevice;
            return duplicatedPage;
        }
    }
}

/*
 * Finds which logic nodes in a project point at a data point through their ports, and edits those
 * nodes when a data point is removed or swapped. GetLogicNodes walks the project's logic
 * applications down through logic models and pages to their nodes. GetUsingObjects keeps the nodes
 * that have an input or output port whose source entity has the data point's id. The navigation,
 * used-by, removal and replacement methods all build on that filter. Removal and replacement
 * change the nodes in memory and pass each one to the caller's repository through Update; no
 * SaveChanges is called here.
 */
namespace Sollemex.LogicModule.Editor.Controller
{
    using Contracts;

    using Selsatia.Sollemex.Universal.Types;
    using Engine;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Extensions;

    using global::LogicModule.ObjectModel.TypeSystem;

    using Models;

    using System.Collections.Generic;
    using System.Linq;

    public class LogicModuleDataPointUsedByController : ILogicModuleDataPointUsedByController
    {
        /// <summary>
        /// Supplies node metadata, used only to restore a node's default localized name when its
        /// title port loses its data point.
        /// </summary>
        private readonly INodeLibraryController controller;
        private IRepositoryFactory repositoryFactory;

        public LogicModuleDataPointUsedByController(INodeLibraryController controller, IRepositoryFactory repositoryFactory)
        {
            this.controller = controller;
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Navigation is available, labelled with the data point's entity name, when at least one
        /// logic node references it; otherwise it is unavailable with an empty label.
        /// </summary>
        public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            var usingObjects = this.GetUsingObjects(selectedObject);
            return usingObjects.Any()
                ? new DataPointNavigationInformation(true, selectedObject.EntityName)
                : new DataPointNavigationInformation(false, string.Empty);
        }

        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repository = null)
        {
            // A node counts as a user when any input or output port has a source entity whose id
            // equals the selected one. Nodes without a runtime are skipped, so every result has a
            // non-null NodeRuntime.
            return this.GetLogicNodes(selectedObject, repository).Where(logicNode => logicNode.NodeRuntime != null && logicNode.NodeRuntime.Inputs.Concat(logicNode.NodeRuntime.Outputs).Any(port => port.SourceEntity != null && port.SourceEntity.Id.Equals(selectedObject.Id)));
        }

        public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
        {
            // Materialized once because it is enumerated twice: once to collect ports and once to
            // filter the result.
            var selected = selectedObjects.ToArray();
            IList<IPortModel> allPorts = new List<IPortModel>();
            // Scans the project's nodes once per selected data point, so a node's ports can be
            // added more than once; the repeats only duplicate matches and do not change the
            // result.
            foreach (var node in selected.SelectMany(dataPoint => this.GetLogicNodes(dataPoint)).Where(logicNode => logicNode.NodeRuntime != null))
            {
                node.NodeRuntime.Inputs.Concat(node.NodeRuntime.Outputs).Where(port => port.SourceEntity != null).Foreach(allPorts.Add);
            }

            // Keeps the input order; for example, selecting A, B and C, where only B and C are a
            // port's source, yields B then C.
            return selected.Where(datapoint => allPorts.Any(port => port.SourceEntity.Id.Equals(datapoint.Id)));
        }

        public void RemoveDataPointReferences(IDataPointModel dataPointModel, IRepository repository)
        {
            // OfType narrows the service objects to node models; each of them already has a
            // runtime and at least one port bound to this data point.
            var logicUsings = this.GetUsingObjects(dataPointModel, repository).OfType<INodeModel>();

            foreach (var node in logicUsings)
            {
                var nodePorts = node.NodeRuntime.Inputs.Concat(node.NodeRuntime.Outputs).ToArray();
                // Only ports bound to this data point are cleared; ports bound to other data
                // points keep their source.
                var affectedPorts = nodePorts.Where(port => port.SourceEntity != null && port.SourceEntity.Id.Equals(dataPointModel.Id)).ToArray();

                var logicNode = node;
                affectedPorts.ForEach(port =>
                    {
                        port.SourceEntity = null;
                        // The value is cleared together with the source, so the port keeps no
                        // stale value from the removed data point.
                        port.Value = null;
                        // When the cleared port is the title parameter, the node's name is reset
                        // to the localized name from the metadata for the node's type and version.
                        if (port.IsTitleParameter)
                        {
                            var metadataModel = this.controller.GetNodeMetadataModel(logicNode.FullTypeName, logicNode.Version);
                            logicNode.Name = metadataModel.LocalizedName;
                        }
                    });

                // Runs after the ports are cleared and uses the port array taken beforehand; it
                // deletes connections on the node's page that name a port this node does not have.
                RemoveObsoleteConnections(repository, node, nodePorts);

                // Marks the node for a new type inference pass, because its port sources changed.
                node.NeedsRecalculationOfTypeInference = true;

                ResetPortTypes(node);

                repository.Update(node);
            }
        }

        /// <summary>
        /// Handles each data point in turn against the same repository, and each call rescans the
        /// project for users.
        /// </summary>
        public void RemoveDataPointReferences(IEnumerable<IDataPointModel> dataPointModels, IRepository repository)
        {
            foreach (var dataPointModel in dataPointModels)
            {
                this.RemoveDataPointReferences(dataPointModel, repository);
            }
        }

        /// <summary>
        /// Only each port's source entity is repointed; values, connections, names and port types
        /// are left unchanged, unlike in RemoveDataPointReferences.
        /// </summary>
        public void ReplaceReference(IDataPointModel oldReference, IDataPointModel newReference, IRepository repository)
        {
            var logicUsings = this.GetUsingObjects(oldReference, repository).OfType<INodeModel>();
            foreach (var node in logicUsings)
            {
                this.UpdateDataPointReference(node.NodeRuntime?.Inputs, oldReference, newReference);
                this.UpdateDataPointReference(node.NodeRuntime?.Outputs, oldReference, newReference);
                repository.Update(node);
            }
        }

        private static void ResetPortTypes(INodeModel node)
        {
            foreach (var inputPort in node.NodeRuntime.Inputs)
            {
                // Effective Port Type should not be used in designer, but to prevent that
                // this value becomes transferred to CFW, reset it to modeled value for input
                // ports
                inputPort.EffectivePortType = inputPort.PortTypeInstance;

                // Output ports should never modify their minimal type, reset modeled instance
                // for input
                inputPort.MinimalPortType = inputPort.PortTypeInstance;
            }

            // Do the same for output port
            foreach (var outputPort in node.NodeRuntime.Outputs)
            {
                outputPort.EffectivePortType = outputPort.PortTypeInstance;
                outputPort.MinimalPortType = null;
            }
        }

        private static void RemoveObsoleteConnections(IRepository repository, INodeModel node, IPortModel[] ports)
        {
            // The node's page is looked up through the parent of the node id.
            var logicPage = repository.GetById<LogicPageModel>(node.Id.GetParentIdObject());
            // A connection is deleted when it enters this node through a ToName, or leaves it
            // through a FromName, that matches none of the given port names. For example, with
            // ports In1 and Out1, a connection into In2 is removed and one into In1 stays. ToArray
            // completes the query before any delete runs.
            repository.GetChildCollection<ConnectionModel>(logicPage, QualifiedName.LogicConnections)
                .Where(connection => (connection.To == node.Id.Id && ports.All(port => port.Name != connection.ToName))
                                     || (connection.From == node.Id.Id && ports.All(port => port.Name != connection.FromName))).ToArray()
                .ForEach(repository.Delete);
        }

        private IEnumerable<INodeModel> GetLogicNodes(IDataPointModel selectedObject, IRepository repo = null)
        {
            // ToArray at the end runs the whole query before the using block disposes the
            // repository, so callers get a finished array.
            using (var repository = this.repositoryFactory.CreateRepository(repo))
            {
                // Builds the uri of the applications collection under the projects entry for the
                // data point's project id.
                var topUri = IdObject.GetChildCollectionUri(IdObject.CreateUriForCollectionEntry("projects", selectedObject.Id.GetProjectId()), QualifiedName.Applications);
                // Null entries and non-logic applications are skipped; each remaining application
                // is expanded through its logic models and pages into their nodes.
                return repository.GetCollection<IApplicationModel>(topUri)
                    .Where(application => application?.Type == ApplicationType.Logic)
                    .SelectMany(logicApplicationModel => repository.GetChildren<LogicModel>(logicApplicationModel, QualifiedName.Logic))
                    .SelectMany(logicModel => repository.GetChildren<LogicPageModel>(logicModel, QualifiedName.LogicPages))
                    .SelectMany(logicPage => repository.GetChildren<INodeModel>(logicPage, QualifiedName.LogicNodes)).ToArray();
            }
        }

        private void UpdateDataPointReference(IEnumerable<IPortModel> ports, IDataPointModel oldReference, IDataPointModel newReference)
        {
            // A null port list, which comes from a node without a runtime, is ignored.
            if (ports != null)
            {
                foreach (var port in ports)
                {
                    // The comparison starts from the old id, so a port with no source entity
                    // compares against null and never matches.
                    if (oldReference.Id.Equals(port.SourceEntity?.Id))
                    {
                        port.SourceEntity = newReference;
                    }
                }
            }
        }
    }
}

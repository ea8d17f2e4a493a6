/*
 * Builds LogicNodeViewModel instances either from metadata and a drop location or from an existing
 * node model placed on a diagram. Both routes end in a private builder that takes the view model
 * factory from the service locator when one is registered, and otherwise from a lambda around a
 * license status service factory. That builder also flags whether the node library holds a newer
 * package version, unless the ForceNodeUpdate setting is on.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;
using Microsoft.Practices.ServiceLocation;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    public static class LogicNodeViewModelFactory
    {
        public static LogicNodeViewModel Create(Point location, INodeMetadataModel metadataModel, ILogicApplicationEntryPoint logicApplicationEntryPoint, INodeModel model = null)
        {
            if (logicApplicationEntryPoint == null)
            {
                throw new ArgumentNullException("logicApplicationEntryPoint");
            }

            if (metadataModel == null)
            {
                throw new ArgumentNullException("metadataModel", "Sorry the metadataModel is null when trying to create a node.");
            }

            // A supplied model is kept as it is, and a new NodeModel with a fresh id under the
            // nodes collection URI is built only when none is given. Location is overwritten in
            // both cases.
            model = model ?? new NodeModel(metadataModel, logicApplicationEntryPoint.NodeRuntimeFactory, IdObject.CreateNewId(logicApplicationEntryPoint.NodesCollectionUri));
            model.Location = location;

            return Create(metadataModel, logicApplicationEntryPoint, model);
        }

        internal static LogicNodeViewModel Create(IDiagramModel diagram, INodeModel nodeModel, ILogicApplicationEntryPoint applicationEntryPoint, bool isRepositoryModified = false)
        {
            if (diagram == null)
            {
                throw new ArgumentNullException("diagram");
            }

            if (nodeModel == null)
            {
                throw new ArgumentNullException("nodeModel");
            }

            nodeModel.IsRepositoryModified = isRepositoryModified;

            if (applicationEntryPoint == null)
            {
                throw new ArgumentNullException("applicationEntryPoint");
            }

            // Metadata is looked up by the runtime's full node name and the model's version. A
            // model without a runtime passes null metadata, and the private builder returns null
            // for it.
            var node = Create(nodeModel.NodeRuntime != null ? applicationEntryPoint.NodeLibraryController.Value.GetNodeMetadataModel(nodeModel.NodeRuntime.NodeFullName, nodeModel.Version) : null, applicationEntryPoint, nodeModel);
            // Converter nodes still get a view model, which is returned to the caller, but they
            // are not added to the diagram's node collection.
            if (!node.Model.IsConverter)
            {
                diagram.Nodes.Add(node);
            }

            return node;
        }

        private static LogicNodeViewModel Create(INodeMetadataModel nodeMetadataModel, ILogicApplicationEntryPoint applicationEntryPoint, INodeModel model)
        {
            Func<NodeMetadataModel, ILogicApplicationEntryPoint, INodeModel, LogicNodeViewModel> action = null;
            // The locator is asked for a registered factory only when a provider is set. A null
            // result falls through to the default lambda below.
            if (ServiceLocator.IsLocationProviderSet)
            {
                action = ServiceLocator.Current.GetInstance<Func<NodeMetadataModel, ILogicApplicationEntryPoint, INodeModel, LogicNodeViewModel>>();
            }

            if (action == null)
            {
                Func<INodeModel, INodeMetadataModel, ILogicNodeLicenseStatusService> createNodeLicenseStatusService = ServiceLocator.Current.GetInstance<Func<INodeModel, INodeMetadataModel, ILogicNodeLicenseStatusService>>();
                // The default factory passes null for the two middle constructor arguments and
                // captures the resolved license status service factory.
                action = (metadataModel, logicApplicationEntryPoint, nodeModel) => new LogicNodeViewModel(metadataModel, logicApplicationEntryPoint, nodeModel, null, null, createNodeLicenseStatusService);
            }

            LogicNodeViewModel logicNodeViewModel = null;
            if (nodeMetadataModel != null)
            {
                bool forceNodeUpdate = Properties.Settings.Default.ForceNodeUpdate;
                var nodeLibraryController = applicationEntryPoint.NodeLibraryController.Value;
                // The metadata is cast to the concrete NodeMetadataModel, so any other
                // INodeMetadataModel implementation reaches the factory as null.
                logicNodeViewModel = action(nodeMetadataModel as NodeMetadataModel, applicationEntryPoint, model);
                // With ForceNodeUpdate true, IsUpdateAvailable is false and no newest version is
                // queried. Otherwise the controller checks the node type against its package
                // version.
                logicNodeViewModel.IsUpdateAvailable = !forceNodeUpdate && nodeLibraryController.IsUpdateAvailable(nodeMetadataModel.Type, nodeMetadataModel.NodePackageVersion);
                if (logicNodeViewModel.IsUpdateAvailable)
                {
                    logicNodeViewModel.AvailableUpdateVersion = nodeLibraryController.GetNewestVersion(nodeMetadataModel.Type);
                }
            }

            return logicNodeViewModel;
        }
    }
}

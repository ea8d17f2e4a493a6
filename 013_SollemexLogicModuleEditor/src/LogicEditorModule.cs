/*
 * Acts as the Prism module that wires the logic editor into the host when it is loaded. Initialize
 * first points the node library controller at the download and logic node folders from settings,
 * then registers the logic tile and node management views with their regions, and then hooks
 * repository events. The update hooks refresh nodes that use a changed data point and keep device
 * tile names in step with their physical device. The create and delete hooks add or remove file
 * containers for nodes, cascade device and page deletions to tiles, pages, connections and nodes,
 * and give new file containers a file.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Controller.Library;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Views;
using Prism.Modularity;

namespace Sollemex.LogicModule.Editor
{
    public class LogicEditorModule : IModule
        {
            /// <summary>
            /// Used inside the registered actions to resolve the file container controller and the
            /// repository service when an action runs, not when the module is built.
            /// </summary>
            private readonly IComponentContext container;
            private readonly INodeLibraryController controller;
            private readonly IRegionManagerWrapper regionManager;
            private readonly IRepositoryFactory repositoryFactory;
            private readonly ILogicModuleDataPointUsedByController usedByController;
            private readonly IDataPointFactory dataPointFactory;

            public LogicEditorModule(
                IComponentContext container,
                IRegionManagerWrapper regionManager,
                INodeLibraryController controller,
                IRepositoryFactory repositoryFactory,
                ILogicModuleDataPointUsedByController usedByController,
                IDataPointFactory dataPointFactory)
            {
                this.container = container;
                this.regionManager = regionManager;
                this.controller = controller;
                this.repositoryFactory = repositoryFactory;
                this.usedByController = usedByController;
                this.dataPointFactory = dataPointFactory;
            }

            public void Initialize()
            {
                this.controller.Initialize(Controller.Settings.Default.DownloadFolder, Controller.Settings.Default.LogicNodeFolder);
                this.regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(LogicTile));

                this.regionManager.RegisterViewWithRegion(RegionNames.LogicNodeManagement, typeof(LogicNodeManagementView));

                this.RegisterActions();
            }

            #region Methods
            /// <summary>
            /// Puts every port back to its declared type: inputs get it as both effective and
            /// minimal type, while outputs get it as effective type and have their minimal type
            /// cleared to null, so type inference starts again from the declared types.
            /// </summary>
            private static void ResetPortTypes(INodeModel node)
            {
                foreach (var port in node.NodeRuntime.Inputs)
                {
                    port.EffectivePortType = port.PortTypeInstance;
                    port.MinimalPortType = port.PortTypeInstance;
                }

                foreach (var port in node.NodeRuntime.Outputs)
                {
                    port.EffectivePortType = port.PortTypeInstance;
                    port.MinimalPortType = null;
                }
            }

            /// <summary>
            /// The node's page is found as the parent of the node id. Because &amp;&amp; binds
            /// tighter than ||, a connection is removed when it ends at this node on a port name
            /// not in ports, or starts at this node on a port name not in ports. For example, with
            /// ports A and B, a connection into the node at C is deleted and one into A is kept.
            /// With an empty ports array, All is true, so every connection touching the node goes.
            /// </summary>
            private static void RemoveObsoleteConnections(IRepository repository, INodeModel node, Engine.IPortModel[] ports)
            {
                var page = repository.GetById<LogicPageModel>(node.Id.GetParentIdObject());

                repository
                    .GetChildCollection<ConnectionModel>(page, QualifiedName.LogicConnections)
                    .Where(connection =>
                        connection.To == node.Id.Id &&
                        ports.All(port => port.Name != connection.ToName) ||
                        connection.From == node.Id.Id &&
                        ports.All(port => port.Name != connection.FromName))
                    .ToArray()
                    .ForEach(repository.Delete);
            }

            /// <summary>
            /// Runs for each node that the used-by controller reports as using the data point.
            /// </summary>
            private void UpdateDatapointsInNodes(IDataPointModel dataPoint, IRepository repository)
            {
                foreach (var node in this.usedByController.GetUsingObjects(dataPoint, repository).OfType<INodeModel>())
                {
                    // The same combined port list serves both to find ports bound to the data
                    // point and to decide which connections still have a port to attach to.
                    var ports = node.NodeRuntime.Inputs.Concat(node.NodeRuntime.Outputs).ToArray();
                    var nodes = ports.Where(n => n.SourceEntity != null && n.SourceEntity.Id.Equals(dataPoint.Id)).ToArray();
                    nodes.ForEach(port =>
                    {
                        // Each matching port gets its own value from the factory, and a title
                        // parameter port also renames the node to the data point's entity name.
                        port.Value = this.dataPointFactory.Create(dataPoint);
                        if (port.IsTitleParameter)
                        {
                            node.Name = dataPoint.EntityName;
                        }
                    });

                    RemoveObsoleteConnections(repository, node, ports);

                    // The node is flagged for type inference and its port types reset before
                    // Update, so the stored node carries both changes.
                    node.NeedsRecalculationOfTypeInference = true;
                    ResetPortTypes(node);
                    repository.Update(node);
                }
            }
            #endregion Methods

            void RegisterActions()
            {
                this.repositoryFactory.RegisterUpdateAction<IDataPointModel>(this.UpdateDatapointsInNodes);

                this.repositoryFactory.RegisterUpdateAction(
                    (IServiceObject x) => x is IPhysicalDeviceModel,
                    (IServiceObject model, IRepository repository) =>
                    {
                        // Builds the applications collection URI under the projects entry for the
                        // device's project.
                        string logicModelUri = IdObject.GetChildCollectionUri(IdObject.CreateUriForCollectionEntry("projects", model.Id.GetProjectId()), QualifiedName.Applications);

                        // If the project has no logic application, the action does nothing; if it
                        // has one without a logic model, First on the next line throws.
                        var applicationModel = repository.GetCollection<IApplicationModel>(logicModelUri).FirstOrDefault(app => app.Type == ApplicationType.Logic);
                        if (applicationModel != null)
                        {
                            var logicModel = repository.GetChildren<LogicModel>(applicationModel, QualifiedName.Logic).First();
                            var deviceTileModel = repository.GetChildCollection<DeviceTileModel>(logicModel, QualifiedName.DeviceTiles).FirstOrDefault(dev => dev.DeviceId == model.Id.Id);
                            var name = ((IPhysicalDeviceModel)model).EntityName;
                            var logicalName = ((IPhysicalDeviceModel)model).LogicalName;
                            if (deviceTileModel != null)
                            {
                                // The tile is written back only when its name or logical name
                                // differs from the device, which avoids an update when nothing
                                // changed.
                                if (deviceTileModel.Name != name || deviceTileModel.LogicalName != logicalName)
                                {
                                    deviceTileModel.Name = name;
                                    deviceTileModel.LogicalName = logicalName;
                                    repository.Update(deviceTileModel);
                                }
                            }
                        }
                    });

                this.repositoryFactory.RegisterDeleteAction(
                    @object => @object is INodeModel,
                    (IServiceObject model, IRepository repository) =>
                    {
                        this.container.Resolve<IFileContainerController>().DeleteFileContainer(repository, new[] { model });
                    });

                this.repositoryFactory.RegisterCreateAction<INodeModel>(
                    (INodeModel model, IRepository repository) =>
                    {
                        this.container.Resolve<IFileContainerController>().AddFileContainerIfNeeded(model, repository);
                    });

                this.repositoryFactory.RegisterDeleteAction(
                    serviceObject => serviceObject is IPhysicalDeviceModel,
                    (IServiceObject model, IRepository repository) =>
                    {
                        // Tiles and pages are looked up through the repository service, which
                        // starts from the currently opened project, while deletions go through the
                        // repository passed to the action.
                        var device = this.container.Resolve<ILogicEditorRepositoryService>().RetrieveDeviceTileModels().FirstOrDefault(e => e.DeviceId == model.Id.Id);
                        if (device != null)
                        {
                            repository.Delete(device);
                        }

                        var logicPages = this.container.Resolve<ILogicEditorRepositoryService>().RetrieveLogicPageModels().Where(logicPageModel => logicPageModel.DeviceId.Equals(model.Id.Id));
                        foreach (var page in logicPages)
                        {
                            repository.Delete(page);
                        }
                    });

                this.repositoryFactory.RegisterDeleteAction(
                    x => x is LogicPageModel,
                    (IServiceObject model, IRepository repository) =>
                    {
                        // Connections of the page are deleted before its nodes.
                        var connectionUri = IdObject.GetChildCollectionUri(model.Id.UriString, QualifiedName.LogicConnections);
                        var connections = repository.GetCollection<ConnectionModel>(connectionUri);
                        foreach (var connectionModel in connections)
                        {
                            repository.Delete(connectionModel);
                        }

                        var nodesUri = IdObject.GetChildCollectionUri(model.Id.UriString, QualifiedName.LogicNodes);
                        var nodes = repository.GetCollection<INodeModel>(nodesUri);
                        foreach (var nodeModel in nodes)
                        {
                            repository.Delete(nodeModel);
                        }
                    });

                this.repositoryFactory.RegisterCreateAction<FileContainerModel>(
                    (FileContainerModel model, IRepository repository) =>
                    {
                        // Only containers created without a file URI get a new file; containers
                        // that already have one are left as they are.
                        if (model.FileUri == null)
                        {
                            // The new file's id sits in the Files collection under the container,
                            // and its content is encoded from the container's full path in the
                            // logic node folder.
                            var file = new FileModel(IdObject.CreateNewId(model.Id.UriString, QualifiedName.Files));
                            string folder = NodeLibraryController.LogicNodeFolder;
                            string path = model.CreateFullPath(folder);
                            file.Encode(path);
                            repository.Create(file);
                            // The container stores the file link as a URI relative to the projects
                            // root, not as the absolute URI.
                            model.FileUri = EntityLink.FromAbsoluteUri(file.Id.UriString, string.Empty, QualifiedName.Projects).RelativeUri;
                        }
                    });
            }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Channels;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    ///   Manager class for everything relates to the delete of elements in the building zoom.
    /// </summary>
    public class BuildingZoomOperationManager : IBuildingZoomOperationManager
    {
        #region Fields

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDeviceDeleteOperation deviceDeleteOperation;
        private readonly IFunctionService functionService;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IComponentService componentService;
        private readonly ISetCategoryAndTypeService setCategoryAndTypeService;
        private readonly IChannelRefService channelRefService;

        #endregion

        #region Constructor

        /// <summary>
        ///   Initializes a new instance of the <see cref="BuildingZoomOperationManager"/> class.
        /// </summary>
        /// <param name="repositoryFactory">
        ///   Instance of a <see cref="IRepositoryFactory"/>.
        /// </param>
        /// <param name="deviceDeleteOperation">
        ///   Instance of a <see cref="IDeviceDeleteOperation"/>.
        /// </param>
        /// <param name="functionService">
        ///   Instance of a <see cref="IFunctionService"/>.
        /// </param>
        /// <param name="alarmComponentService">
        ///   Instance of a <see cref="IAlarmComponentService"/>.
        /// </param>
        /// <param name="componentService">
        ///   Instance of a <see cref="IComponentService"/>.
        /// </param>
        /// <param name="setCategoryAndTypeService">
        ///   Instance of a <see cref="ISetCategoryAndTypeService"/>.
        /// </param>
        /// <param name="channelRefService">
        ///   Instance of a <see cref="IChannelRefService"/>.
        /// </param>
        public BuildingZoomOperationManager(IRepositoryFactory repositoryFactory, IDeviceDeleteOperation deviceDeleteOperation, IFunctionService functionService, IAlarmComponentService alarmComponentService, IComponentService componentService, ISetCategoryAndTypeService setCategoryAndTypeService, IChannelRefService channelRefService)
        {
            this.repositoryFactory = repositoryFactory;
            this.deviceDeleteOperation = deviceDeleteOperation;
            this.functionService = functionService;
            this.alarmComponentService = alarmComponentService;
            this.componentService = componentService;
            this.setCategoryAndTypeService = setCategoryAndTypeService;
            this.channelRefService = channelRefService;
        }

        #endregion

        #region IBuildingZoomOperationManager implementation

        /// <summary>
        ///   Implements the <see cref="IBuildingZoomOperationManager.DeleteItems"/> method.
        /// </summary>
        /// <param name="items">
        ///   A <see cref="ICollection&lt;IViewModel&gt;"/> containing all items which should be deleted.
        /// </param>
        /// <param name="afterDeleteAction">
        ///   A <see cref="Action"/> to execute after deleting an item.
        /// </param>
        /// <param name="ignoreErrors">
        ///   A <see cref="bool"/> whether to ignore errors during the deletion or not.
        /// </param>
        /// <returns>
        ///   A <see cref="Task&lt;IDeviceOperationResult&gt;"/> representing the result of the delete operation. Contains <see cref="IDeviceModel"/>s that have
        ///   dependencies.
        /// </returns>
        public async Task<IDeviceOperationResult> DeleteItems(ICollection<IViewModel> items, Action<IViewModel> afterDeleteAction, bool ignoreErrors = false)
        {
            // With forDeletion set to true, the collection leaves out what another delete takes
            // with it. Alarm components and components owned by a device's sub-devices are
            // dropped, as are the sub-components and channel refs of collected components.
            // BuildingParts then holds only the selected locations, not their sub-locations, so
            // the set passed to each service does not overlap.
            ContainedElements elements = this.GetContainedElements(items, true);

            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // The history entry names the selected items, so it is made before they are deleted.
                Tuple<string, LocalizationElement[]> historyKey = this.CreateHistoryKey(items.Select(item => item.Id), repository);
                // This order is required. Dependents go first: alarm components, then functions,
                // channel refs, sub-components and components. Devices come after these, and
                // building parts are deleted last.
                elements.AlarmComponents.ForEach(ac => this.alarmComponentService.Delete(ac, repository));
                // The flag passed to the function delete is true only when the function's
                // associated device is also in the delete set. That device is matched by inner id
                // against elements.Devices.
                elements.Functions.ForEach(f => this.functionService.Delete(f, repository, elements.Devices.Any(d => d.Id.Id.Equals(this.functionService.GetAssociatedDevice(f).Id.Id))));
                elements.ChannelRefs.ForEach(cr => this.channelRefService.RemoveReference(cr, repository));
                // Sub-components are deleted before their components. With forDeletion, only
                // sub-components whose component is not itself being deleted remain in this list.
                elements.SubComponents.ForEach(c => this.componentService.Delete(c, repository));
                elements.Components.ForEach(c => this.componentService.Delete(c, repository));
                IDeviceOperationResult deletingResult = await this.deviceDeleteOperation.Execute(elements.Devices, repository, ignoreErrors);
                if (!deletingResult.Error)
                {
                    // Each deleted device is mapped back to a selected device view model by
                    // comparing inner ids (Id.Id). A device found only through a selected location
                    // has no view model in items, so afterDeleteAction is not called for it.
                    foreach (IPhysicalDeviceModel device in elements.Devices)
                    {
                        IDeviceViewModel viewModel = items.OfType<IDeviceViewModel>().FirstOrDefault(d => d.Id.Id.Equals(device.Id.Id));
                        if (viewModel != null)
                        {
                            afterDeleteAction(viewModel);
                        }
                    }
                }

                // The location models hold no building levels or orientations to reset.
                elements.BuildingParts.ForEach(lm => repository.Delete(lm));

                // Nothing is saved when a device could not be deleted; the caller may then retry
                // the whole delete with errors ignored.
                if (!deletingResult.Error)
                {
                    repository.SaveChanges(historyKey.Item1, historyKey.Item2);
                }

                // The result covers only device deletions, not those of functions, components or
                // locations.
                return deletingResult;

            }
        }

        /// <summary>
        ///   Implements the <see cref="IBuildingZoomOperationManager.GetContainedElementsCount"/> method.
        /// </summary>
        /// <param name="items">
        ///   A <see cref="ICollection&lt;IViewModel&gt;"/> containing all items which should be deleted.
        /// </param>
        /// <returns>
        ///   A <see cref="ContainedElementCount"/> containing the count of all contained elements.
        /// </returns>
        public ContainedElementCount GetContainedElementsCount(ICollection<IViewModel> items)
        {
            // forDeletion stays false here, so the counts include everything reachable. That
            // covers sub-locations, device-owned components and alarm components, and the
            // sub-components and channel refs of components. They can therefore be higher than the
            // number of explicit deletes in DeleteItems.
            ContainedElements elements = this.GetContainedElements(items);

            return new ContainedElementCount
            {
                BuildingPartCount = elements.BuildingParts.Count(),
                DeviceCount = elements.Devices.Count(),
                AlarmComponentCount = elements.AlarmComponents.Count(),
                FunctionCount = elements.Functions.Count(),
                ComponentCount = elements.Components.Count(),
                SubComponentCount = elements.SubComponents.Count(),
                ChannelRefCount = elements.ChannelRefs.Count()
            };
        }
        #endregion

        #region Methods

        /// <summary>
        ///   Gets the contained <see cref="IServiceObject"/> items.
        /// </summary>
        /// <param name="items">
        ///   The <see cref="IViewModel"/>s to search for contained items seperated by their type.
        /// </param>
        /// <param name="forDeletion">
        ///   A <see cref="Boolean"/> which determines, wther the search should respect associations to location models outside of the scope of the elements for deletion.
        /// </param>
        /// <returns>
        ///   A <see cref="ContainedElements"/> containing the contained <see cref="IEntityModel"/>s seperated by their type.
        /// </returns>
        private ContainedElements GetContainedElements(ICollection<IViewModel> items, bool forDeletion = false)
        {
            // This repository is separate from the one DeleteItems uses for the deletes. It is
            // disposed before the collected models are used there.
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Collect the contained elements
                IList<ILocationModel> buildingParts = this.CollectLocations(repository, items.OfType<ILocationViewModel>().Select(lvm => lvm.Model)).ToList();
                // Explicitly selected devices come first, followed by the devices associated with
                // any collected location.
                IList<IPhysicalDeviceModel> devices = new List<IPhysicalDeviceModel>(items.OfType<IDeviceViewModel>().Select(dvm => dvm.Model));
                this.CollectDevices(repository, buildingParts).Where(d => !devices.Any(s => d.Id.Id.Equals(s.Id.Id))).ToList().ForEach(devices.Add);
                // allElements is the search scope for every later collection step. It holds the
                // locations, the devices and the directly selected tiles' models.
                IList<IServiceObject> allElements = new List<IServiceObject>(buildingParts);
                devices.ForEach(device =>
                {
                    allElements.Add(device);
                });
                // Alarm component tiles are turned into models by a repository lookup on their id.
                // The other tile types give their model directly.
                items.OfType<IAlarmComponentTileViewModel>().Select(ctvm => repository.GetById<IServiceObject>(ctvm.Id)).ForEach(allElements.Add);
                items.OfType<IFunctionTileViewModel>().Select(ftvm => ftvm.Model).ForEach(allElements.Add);
                items.OfType<IComponentTileViewModel>().Select(ftvm => ftvm.Model).ForEach(allElements.Add);
                items.OfType<ISubComponentTileViewModel>().Select(ftvm => ftvm.Model).ForEach(allElements.Add);
                items.OfType<IChannelRefTileViewModel>().Select(ftvm => ftvm.Model).ForEach(allElements.Add);
                // Components must be collected before sub-components and channel refs, because
                // both of those steps take the components list as input.
                IList<IAlarmComponentModel> alarmComponents = this.CollectAlarmComponents(repository, allElements, forDeletion).ToList();
                IList<IFunctionModel> functions = this.CollectFunctions(repository, allElements).ToList();
                IList<IComponentModel> components = this.CollectComponents(repository, allElements, forDeletion).ToList();
                IList<ISubComponentModel> subComponents = this.CollectSubComponents(repository, allElements, components, forDeletion).ToList();
                // Channel refs are searched under the collected components only; the subComponents
                // argument is not read by that overload.
                IList<IChannelRefModel> channelRefs = this.CollectChannelRefs(repository, allElements, components, subComponents, forDeletion).ToList();

                return new ContainedElements
                {
                    BuildingParts = !forDeletion ? buildingParts : items.OfType<ILocationViewModel>().Select(lvm => lvm.Model).ToList(),
                    Devices = devices,
                    AlarmComponents = alarmComponents,
                    Functions = functions,
                    Components = components,
                    SubComponents = subComponents,
                    ChannelRefs = channelRefs
                };
            }
        }

        /// <summary>
        ///   Collects all contained location models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained location models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;ILocationModel&gt;"/> containing all location models found.
        /// </returns>
        private IEnumerable<ILocationModel> CollectLocations(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Deduplication compares inner ids (Id.Id), not object references. Two model instances
            // of the same entity therefore count once.
            IList<ILocationModel> locationModels = new List<ILocationModel>();

            foreach (ILocationModel locationModel in items.OfType<ILocationModel>())
            {
                foreach (ILocationModel foundLocation in this.CollectSubLocationsRecursive(repository, locationModel))
                {
                    if (!locationModels.Any(l => foundLocation.Id.Id.Equals(l.Id.Id)))
                    {
                        locationModels.Add(foundLocation);
                    }
                }
            }

            return locationModels;
        }

        /// <summary>
        ///   COllects all contained device models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained device models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IPhysicalDeviceModel&gt;"/> containing all device models found.
        /// </returns>
        private IEnumerable<IPhysicalDeviceModel> CollectDevices(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // The input is materialised once, because it is filtered twice below.
            IServiceObject[] servieceObjects = items.ToArray();
            // Devices already in the input are kept, and devices found through the
            // Device association of each location in the input are added, deduplicated
            // by inner id.
            IList<IPhysicalDeviceModel> devices = new List<IPhysicalDeviceModel>(servieceObjects.OfType<IPhysicalDeviceModel>());

            foreach (ILocationModel locationModel in servieceObjects.OfType<ILocationModel>())
            {
                foreach (IPhysicalDeviceModel device in repository.GetAssociatedEntities<IPhysicalDeviceModel>(locationModel, Sollemex.Universal.Types.QualifiedName.Device))
                {
                    if (!devices.Any(d => device.Id.Id.Equals(d.Id.Id)))
                    {
                        devices.Add(device);
                    }
                }
            }

            return devices;
        }

        /// <summary>
        ///   Collects all contained function models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained function models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IFunctionModel&gt;"/> containing all cuntion models found.
        /// </returns>
        private IEnumerable<IFunctionModel> CollectFunctions(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Functions come from three sources: those selected directly, those associated with a
            // location and those associated with a device, both through the Function association.
            // All three are merged and deduplicated by inner id.
            IServiceObject[] servieceObjects = items.ToArray();
            IList<IFunctionModel> functions = new List<IFunctionModel>(servieceObjects.OfType<IFunctionModel>());

            foreach (ILocationModel locationModel in servieceObjects.OfType<ILocationModel>())
            {
                foreach (IFunctionModel functionModel in repository.GetAssociatedEntities<IFunctionModel>(locationModel, Universal.Types.QualifiedName.Function))
                {
                    if (!functions.Any(f => functionModel.Id.Id.Equals(f.Id.Id)))
                    {
                        functions.Add(functionModel);
                    }
                }
            }

            foreach (IPhysicalDeviceModel deviceModel in servieceObjects.OfType<IPhysicalDeviceModel>())
            {
                foreach (IFunctionModel functionModel in repository.GetAssociatedEntities<IFunctionModel>(deviceModel, Universal.Types.QualifiedName.Function))
                {
                    if (!functions.Any(f => functionModel.Id.Id.Equals(f.Id.Id)))
                    {
                        functions.Add(functionModel);
                    }
                }
            }

            return functions;
        }

        /// <summary>
        ///   Collects all contained alarm component models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained alarm component models.
        /// </param>
        /// <param name="forDeletion">
        ///   A <see cref="Boolean"/> which determines, wether the search should respect associations to alarm component models outside of the scope of the elements for deletion.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IAlarmComponentModel&gt;"/> containing all alarm component models found.
        /// </returns>
        private IEnumerable<IAlarmComponentModel> CollectAlarmComponents(IRepository repository, IEnumerable<IServiceObject> items, bool forDeletion = false)
        {
            // Results are added in this order: selected alarm components, then those located in a
            // location, then, depending on forDeletion, the device-owned ones.
            IServiceObject[] serviceObjects = items.ToArray();
            IEnumerable<IAlarmComponentModel> selectedComponents = serviceObjects.OfType<IAlarmComponentModel>();
            IEnumerable<IAlarmComponentModel> locatedComponents = this.CollectLocatedAlarmComponents(repository, serviceObjects);
            IEnumerable<IAlarmComponentModel> deviceComponents = this.CollectAlarmDeviceComponents(repository, serviceObjects);
            IList<IAlarmComponentModel> addComponents = new List<IAlarmComponentModel>();

            foreach (IAlarmComponentModel selectedComponent in selectedComponents)
            {
                if (!addComponents.Any(c => selectedComponent.Id.Id.Equals(c.Id.Id)))
                {
                    addComponents.Add(selectedComponent);
                }
            }

            foreach (IAlarmComponentModel locatedComponent in locatedComponents)
            {
                if (!addComponents.Any(c => locatedComponent.Id.Id.Equals(c.Id.Id)))
                {
                    addComponents.Add(locatedComponent);
                }
            }

            // With forDeletion, alarm components owned by a device's sub-devices are removed, even
            // when they were selected or located directly. This holds only for devices in the
            // scope. Without forDeletion they are added, so the count includes them.
            if (forDeletion)
            {
                foreach (IAlarmComponentModel deviceComponent in deviceComponents)
                {
                    IAlarmComponentModel toBeRemoved = addComponents.FirstOrDefault(c => deviceComponent.Id.Id.Equals(c.Id.Id));
                    if (toBeRemoved != null)
                    {
                        addComponents.Remove(toBeRemoved);
                    }
                }
            }
            else
            {
                foreach (IAlarmComponentModel deviceComponent in deviceComponents)
                {
                    if (!addComponents.Any(c => deviceComponent.Id.Id.Equals(c.Id.Id)))
                    {
                        addComponents.Add(deviceComponent);
                    }
                }
            }


            return addComponents;
        }

        /// <summary>
        ///   Collects all contained component models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained component models.
        /// </param>
        /// <param name="forDeletion">
        ///   A <see cref="Boolean"/> which determines, wether the search should respect associations to component models outside of the scope of the elements for deletion.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IComponentModel&gt;"/> containing all component models found.
        /// </returns>
        private IEnumerable<IComponentModel> CollectComponents(IRepository repository, IEnumerable<IServiceObject> items, bool forDeletion = false)
        {
            // This follows the same scheme as the alarm components: selected components, then
            // located components, then device-owned ones, which are removed or added depending on
            // forDeletion.
            IServiceObject[] serviceObjects = items.ToArray();
            IEnumerable<IComponentModel> selectedComponents = serviceObjects.OfType<IComponentModel>();
            IEnumerable<IComponentModel> locatedComponents = this.CollectLocatedComponents(repository, serviceObjects);
            IEnumerable<IComponentModel> deviceComponents = this.CollectDeviceComponents(repository, serviceObjects);
            IList<IComponentModel> addComponents = new List<IComponentModel>();

            foreach (IComponentModel selectedComponent in selectedComponents)
            {
                if (!addComponents.Any(c => selectedComponent.Id.Id.Equals(c.Id.Id)))
                {
                    addComponents.Add(selectedComponent);
                }
            }

            foreach (IComponentModel locatedComponent in locatedComponents)
            {
                if (!addComponents.Any(c => locatedComponent.Id.Id.Equals(c.Id.Id)))
                {
                    addComponents.Add(locatedComponent);
                }
            }

            // Example: room R holds component C1, and device D in scope has component C2 under a
            // sub-device. With forDeletion the list is [C1], and C2 is left out even if C2 was
            // selected as a tile. Without forDeletion it is [C1, C2].
            if (forDeletion)
            {
                foreach (IComponentModel deviceComponent in deviceComponents)
                {
                    IComponentModel toBeRemoved = addComponents.FirstOrDefault(c => deviceComponent.Id.Id.Equals(c.Id.Id));
                    if (toBeRemoved != null)
                    {
                        addComponents.Remove(toBeRemoved);
                    }
                }
            }
            else
            {
                foreach (IComponentModel deviceComponent in deviceComponents)
                {
                    if (!addComponents.Any(c => deviceComponent.Id.Id.Equals(c.Id.Id)))
                    {
                        addComponents.Add(deviceComponent);
                    }
                }
            }


            return addComponents;
        }

        /// <summary>
        ///   Collects all contained sub component models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained sub component models.
        /// </param>
        /// <param name="components">
        ///   Collection of <see cref="IComponentModel"/>s containing all component models.
        /// </param>
        /// <param name="forDeletion">
        ///   A <see cref="Boolean"/> which determines, wether the search should respect associations to sub component models outside of the scope of the elements for deletion.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;ISubComponentModel&gt;"/> containing all sub component models found.
        /// </returns>
        private IEnumerable<ISubComponentModel> CollectSubComponents(IRepository repository, IEnumerable<IServiceObject> items, IList<IComponentModel> components, bool forDeletion = false)
        {
            // Sub-components are found only as directly selected tiles or as children of the
            // collected components. Locations and devices are not searched for them.
            IEnumerable<ISubComponentModel> selectedSubComponents = (items.ToArray()).OfType<ISubComponentModel>();
            IEnumerable<ISubComponentModel> componentsSubComponents = this.CollectComponentsSubComponents(repository, components);
            IList<ISubComponentModel> addSubComponents = new List<ISubComponentModel>();

            foreach (ISubComponentModel selectedComponent in selectedSubComponents)
            {
                if (!addSubComponents.Any(c => selectedComponent.Id.Id.Equals(c.Id.Id)))
                {
                    addSubComponents.Add(selectedComponent);
                }
            }

            // With forDeletion, a selected sub-component whose parent component is in the
            // collected list is dropped. Example: selecting component C and its sub-component S
            // gives [] here, and only [S] if C is not collected. Without forDeletion, every child
            // of the collected components is added.
            if (forDeletion)
            {
                foreach (ISubComponentModel deviceComponent in componentsSubComponents)
                {
                    ISubComponentModel toBeRemoved = addSubComponents.FirstOrDefault(c => deviceComponent.Id.Id.Equals(c.Id.Id));
                    if (toBeRemoved != null)
                    {
                        addSubComponents.Remove(toBeRemoved);
                    }
                }
            }
            else
            {
                foreach (ISubComponentModel deviceComponent in componentsSubComponents)
                {
                    if (!addSubComponents.Any(c => deviceComponent.Id.Id.Equals(c.Id.Id)))
                    {
                        addSubComponents.Add(deviceComponent);
                    }
                }
            }

            return addSubComponents;
        }

        /// <summary>
        ///   Collects all contained channel ref models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained channel ref models.
        /// </param>
        /// <param name="components">
        ///   Collection of <see cref="IComponentModel"/>s containing all component models.
        /// </param>
        /// <param name="subComponents">
        ///   Collection of <see cref="ISubComponentModel"/>s containing all sub component models.
        /// </param>
        /// <param name="forDeletion">
        ///   A <see cref="Boolean"/> which determines, wether the search should respect associations to channel ref models outside of the scope of the elements for deletion.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IChannelRefModel&gt;"/> containing all channel ref models found.
        /// </returns>
        private IEnumerable<IChannelRefModel> CollectChannelRefs(IRepository repository, IEnumerable<IServiceObject> items, IList<IComponentModel> components, IList<ISubComponentModel> subComponents, bool forDeletion = false)
        {
            // Channel refs are found only as directly selected tiles or as children of the
            // collected components.
            IEnumerable<IChannelRefModel> selectedChannelRefs = (items.ToArray()).OfType<IChannelRefModel>();
            IEnumerable<IChannelRefModel> componentsChannelRefs = this.CollectChannelRefs(repository, components);
            IList<IChannelRefModel> addChannelRefs = new List<IChannelRefModel>();

            foreach (IChannelRefModel selectedChannelRef in selectedChannelRefs)
            {
                if (!addChannelRefs.Any(c => selectedChannelRef.Id.Id.Equals(c.Id.Id)))
                {
                    addChannelRefs.Add(selectedChannelRef);
                }
            }

            // With forDeletion, a selected channel ref under a collected component is dropped.
            // Without forDeletion, all channel refs under collected components are added to the
            // selected ones.
            if (forDeletion)
            {
                foreach (IChannelRefModel channelRefModel in componentsChannelRefs)
                {
                    IChannelRefModel toBeRemoved = addChannelRefs.FirstOrDefault(c => channelRefModel.Id.Id.Equals(c.Id.Id));
                    if (toBeRemoved != null)
                    {
                        addChannelRefs.Remove(toBeRemoved);
                    }
                }
            }
            else
            {
                foreach (IChannelRefModel channelRefModel in componentsChannelRefs)
                {
                    if (!addChannelRefs.Any(c => channelRefModel.Id.Id.Equals(c.Id.Id)))
                    {
                        addChannelRefs.Add(channelRefModel);
                    }
                }
            }

            return addChannelRefs;
        }

        /// <summary>
        ///   Collects all contained alarm component models that are associated with location models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained alarm component models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IAlarmComponentModel&gt;"/> containing all alarm component models found.
        /// </returns>
        private IEnumerable<IAlarmComponentModel> CollectLocatedAlarmComponents(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Only locations in the input are searched, through the AlarmComponent
            // association. Any other kind of object adds nothing.
            IList<IAlarmComponentModel> components = new List<IAlarmComponentModel>();

            foreach (ILocationModel locationModel in items.OfType<ILocationModel>())
            {
                foreach (IAlarmComponentModel componentModel in repository.GetAssociatedEntities<IAlarmComponentModel>(locationModel, Sollemex.Universal.Types.QualifiedName.AlarmComponent))
                {
                    if (!components.Any(c => componentModel.Id.Id.Equals(c.Id.Id)))
                    {
                        components.Add(componentModel);
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///   Collects all contained component models that are associated with location models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained component models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IComponentModel&gt;"/> containing all component models found.
        /// </returns>
        private IEnumerable<IComponentModel> CollectLocatedComponents(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Only locations in the input are searched, through the GenericComponent
            // association.
            IList<IComponentModel> components = new List<IComponentModel>();

            foreach (ILocationModel locationModel in items.OfType<ILocationModel>())
            {
                foreach (IComponentModel componentModel in repository.GetAssociatedEntities<IComponentModel>(locationModel, Sollemex.Universal.Types.QualifiedName.GenericComponent))
                {
                    if (!components.Any(c => componentModel.Id.Id.Equals(c.Id.Id)))
                    {
                        components.Add(componentModel);
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///   Collects all contained alarm component models that are associated with device models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained alarm component models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IAlarmComponentModel&gt;"/> containing all alarm component models found.
        /// </returns>
        private IEnumerable<IAlarmComponentModel> CollectAlarmDeviceComponents(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Device-owned alarm components sit two levels down: device, then its sub-devices
            // (SubDevices), then their Components children. Alarm components
            // attached to the device itself are not reached here.
            IList<IAlarmComponentModel> components = new List<IAlarmComponentModel>();

            foreach (IPhysicalDeviceModel deviceModel in items.OfType<IPhysicalDeviceModel>())
            {
                foreach (ISubDeviceModel subDeviceModel in repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices))
                {
                    foreach (IAlarmComponentModel componentModel in repository.GetChildCollection<IAlarmComponentModel>(subDeviceModel, QualifiedName.Components))
                    {
                        if (!components.Any(c => componentModel.Id.Id.Equals(c.Id.Id)))
                        {
                            components.Add(componentModel);
                        }
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///   Collects all contained component models that are associated with device models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained component models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IComponentModel&gt;"/> containing all component models found.
        /// </returns>
        private IEnumerable<IComponentModel> CollectDeviceComponents(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Device-owned components follow the same two-level path: device, then sub-device,
            // then GenericComponents children.
            IList<IComponentModel> components = new List<IComponentModel>();

            foreach (IPhysicalDeviceModel deviceModel in items.OfType<IPhysicalDeviceModel>())
            {
                foreach (ISubDeviceModel subDeviceModel in repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices))
                {
                    foreach (IComponentModel componentModel in repository.GetChildCollection<IComponentModel>(subDeviceModel, QualifiedName.GenericComponents))
                    {
                        if (!components.Any(c => componentModel.Id.Id.Equals(c.Id.Id)))
                        {
                            components.Add(componentModel);
                        }
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///   Collects all contained sub component models that are associated with component models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained sub component models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;ISubComponentModel&gt;"/> containing all sub component models found.
        /// </returns>
        private IEnumerable<ISubComponentModel> CollectComponentsSubComponents(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Only components in the input are searched, through GenericSubComponents.
            // Sub-components of sub-components are not reached.
            IList<ISubComponentModel> components = new List<ISubComponentModel>();

            foreach (IComponentModel component in items.OfType<IComponentModel>())
            {
                foreach (ISubComponentModel subComponent in repository.GetChildCollection<ISubComponentModel>(component, QualifiedName.GenericSubComponents))
                {
                    if (!components.Any(c => subComponent.Id.Id.Equals(c.Id.Id)))
                    {
                        components.Add(subComponent);
                    }
                }
            }

            return components;
        }

        /// <summary>
        ///   Collects all channel ref models that are children of base component models.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="items">
        ///   Collection of <see cref="IServiceObject"/>s containing all items for the search for contained channel ref models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;IChannelRefModel&gt;"/> containing all channel ref models found.
        /// </returns>
        private IEnumerable<IChannelRefModel> CollectChannelRefs(IRepository repository, IEnumerable<IServiceObject> items)
        {
            // Any IComponentModelBase in the input is searched, through ChannelRefs.
            IList<IChannelRefModel> channelRefModels = new List<IChannelRefModel>();

            foreach (IComponentModelBase componentModel in items.OfType<IComponentModelBase>())
            {
                foreach (IChannelRefModel channelRefModel in repository.GetChildCollection<IChannelRefModel>(componentModel, Sollemex.Universal.Types.QualifiedName.ChannelRefs))
                {
                    if (!channelRefModels.Any(c => channelRefModel.Id.Id.Equals(c.Id.Id)))
                    {
                        channelRefModels.Add(channelRefModel);
                    }
                }
            }

            return channelRefModels;
        }


        /// <summary>
        ///   Collects all contained location models recursive by given <see cref="LocationModel"/>.
        /// </summary>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <param name="locationModel">
        ///   The <see cref="ILocationModel"/> to search for contained location models.
        /// </param>
        /// <returns>
        ///   A <see cref="IEnumerable&lt;ILocationModel&gt;"/> containing all location models found.
        /// </returns>
        private IEnumerable<ILocationModel> CollectSubLocationsRecursive(IRepository repository, ILocationModel locationModel)
        {
            // The given location itself is the first entry, so even a leaf location gives a list
            // of one.
            IList<ILocationModel> locationModels = new List<ILocationModel> { locationModel };
            // A null child collection from the repository counts as no sub-locations.
            ILocationModel[] subLocations = repository.GetChildCollection<ILocationModel>(locationModel, QualifiedName.Location)?.ToArray() ?? new ILocationModel[0];

            foreach (ILocationModel subLocation in subLocations)
            {
                // Each child's subtree is merged in by inner id, which keeps the first
                // occurrence's position.
                ILocationModel[] foundLocations = this.CollectSubLocationsRecursive(repository, subLocation).ToArray();
                for (int i = 0; i < foundLocations.Length; i++)
                {
                    ILocationModel foundLocation = foundLocations[i];
                    if (!locationModels.Any(c => foundLocation.Id.Id.Equals(c.Id.Id)))
                    {
                        locationModels.Add(foundLocation);
                    }

                }
            }

            return locationModels;
        }

        /// <summary>
        ///   Creates a <see cref="Tuple"/> key for the delete history.
        /// </summary>
        /// <param name="ids">
        ///   The Ids of the to deleted <see cref="IIdObject"/>s.
        /// </param>
        /// <param name="repository">
        ///   A <see cref="IRepository"/> containing for repository operations.
        /// </param>
        /// <returns>
        ///   A <see cref="Tuple&lt;String, LocalizationElement[]&gt;"/> containing the description for the delete history entry.
        /// </returns>
        private Tuple<string, LocalizationElement[]> CreateHistoryKey(IEnumerable<IIdObject> ids, IRepository repository)
        {
            // Categories are keyed by entity. Ids that do not resolve to an entity add nothing. If
            // the category callback ran twice for one entity, Dictionary.Add would throw.
            IDictionary<IEntityModel, string> categories = new Dictionary<IEntityModel, string>();
            foreach (IIdObject id in ids)
            {
                IEntityModel entity = repository.GetById<IEntityModel>(id);
                if (entity != null)
                {
                    // Only the category callback is used; the type callback is ignored.
                    this.setCategoryAndTypeService.SetCategoryAndType(entity, (c) => { categories.Add(entity, c); }, (t) => { });
                }
            }

            // With exactly one categorised entity, the history key takes its category and entity
            // name.
            if (categories.Count == 1)
            {
                return new Tuple<string, LocalizationElement[]>("ChangeLogBuildingStructureOneElementDeleted", new LocalizationElement[] { new LocalizationElement(categories.First().Value, false), new LocalizationElement(categories.First().Key.EntityName, false) });
            }
            else
            {
                // Entity names are joined with the separator from the resources. Example: three
                // rooms named A, B and C give "A", "B" and "C" joined by that separator.
                string classNames = string.Join(Sollemex.Resources.Resources.ChangeLogBuildingStructureDeletedElementsSeparator, categories.Keys.Select(e => e.EntityName));

                // If all entities share one category, the key gives the count, that category and
                // the names, for example "3", the room category and the joined names. Otherwise it
                // gives only the count and the names. With no categorised entities, Distinct gives
                // 0, so the different-type key is used with count "0".
                if (categories.Values.Distinct().Count() == 1)
                {
                    return new Tuple<string, LocalizationElement[]>("ChangeLogBuildingStructureElementsSameTypeDeleted", new LocalizationElement[] { new LocalizationElement(categories.Count.ToString(), false), new LocalizationElement(categories.First().Value, false), new LocalizationElement(classNames, false) });
                }
                else
                {
                    return new Tuple<string, LocalizationElement[]>("ChangeLogBuildingStructureElementsDifferentTypeDeleted", new LocalizationElement[] { new LocalizationElement(categories.Count.ToString(), false), new LocalizationElement(classNames, false) });
                }
            }
        }
        #endregion

        #region Structures

        /// <summary>
        ///   Represents a key value pair with the count of all sub elemnets.
        /// </summary>
        public struct ContainedElementCount
        {
            /// <summary>
            ///   Gets or sets the <see cref="IDeviceModel"/> count.
            /// </summary>
            public int DeviceCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IFunctionModel"/> count.
            /// </summary>
            public int FunctionCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IAlarmComponentModel"/> count.
            /// </summary>
            public int AlarmComponentCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="ILocationModel"/> count.
            /// </summary>
            public int BuildingPartCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IComponentModel"/> count.
            /// </summary>
            public int ComponentCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="ISubComponentModel"/> count.
            /// </summary>
            public int SubComponentCount { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IChannelRefModel"/> count.
            /// </summary>
            public int ChannelRefCount { get; set; }
        }


        /// <summary>
        ///   Represents the contained elements separated by their type.
        /// </summary>
        private struct ContainedElements
        {
            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;LocationModel&gt;"/>.
            /// </summary>
            public IEnumerable<ILocationModel> BuildingParts { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;DeviceModel&gt;"/>.
            /// </summary>
            public IEnumerable<IPhysicalDeviceModel> Devices { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;AlarmComponentModel&gt;"/>.
            /// </summary>
            public IEnumerable<IAlarmComponentModel> AlarmComponents { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;FunctionModel&gt;"/>.
            /// </summary>
            public IEnumerable<IFunctionModel> Functions { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;ComponentModel&gt;"/>.
            /// </summary>
            public IEnumerable<IComponentModel> Components { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;SubComponentModel&gt;"/>.
            /// </summary>
            public IEnumerable<ISubComponentModel> SubComponents { get; set; }

            /// <summary>
            ///   Gets or sets the <see cref="IEnumerable&lt;ChannelRefModel&gt;"/>.
            /// </summary>
            public IEnumerable<IChannelRefModel> ChannelRefs { get; set; }
        }

        #endregion
    }
}

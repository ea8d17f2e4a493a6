namespace Selsatia.Sollemex.Core.Components
{
    using Autofac.Features.AttributeFilters;
    using log4net;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Core.Contracts.Buildings;
    using Core.Contracts.Channel;
    using Core.Contracts.Components;
    using Core.Contracts.DataPoints;
    using Core.Contracts.Device;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Import;
    using Core.Contracts.Package;
    using Core.Contracts.Parameter;
    using Core.Contracts.SlotDefinitions;
    using Core.Contracts.Validation;
    using static Core.Contracts.ZoneService;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Resources = Resources.Resources;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using static Core.Contracts.Components.ComponentChangedEvent;
    using static Selsatia.Sollemex.ConfigurationServiceClient.Contracts.QualifiedNames;

    public class ComponentService : IComponentService
    {
        #region Private Members

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ComponentService));
        private readonly IChannelService channelService;
        private readonly IComponentModelFactory componentModelFactory;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ISmartIndexCalculator smartIndexCalculator;
        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IChannelRefModelFactory channelRefModelFactory;
        private readonly IPackageService packageService;
        private readonly IEventAggregator eventAggregator;
        private readonly IPropertyValidator propertyValidator;
        private readonly Lazy<IEnumerable<IAdditionalDeleteConnectionOperation>> additionalDeleteOperations;
        private readonly Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDisconnectOperations;
        private readonly IComponentContentRestrictionService componentContentRestrictionService;
        /// <summary>
        /// Builds a per-slot-definition filter that decides, for each package channel, whether it
        /// should be created for the component.
        /// </summary>
        private readonly Func<ISlotDefinitionsModel, Predicate<IChannelModel>> createChannelEvaluation = (slotDefinitions) =>
        {
            return channel => CheckSlotChannelEnabled(slotDefinitions, channel);
        };
        private readonly IProjectDevicePackageCollection projectPackageCollection;
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly ISlotConnectionService slotConnectionService;

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="ComponentService" /> class
        /// </summary>
        /// <param name="factory">Repository factory.</param>
        /// <param name="channelService">Channel service.</param>
        /// <param name="componentModelFactory">Component model factory.</param>
        /// <param name="smartIndexCalculator">Smart index calculator.</param>
        /// <param name="resolveDataPointInvalidityService">DataPointInvalidityService</param>
        /// <param name="channelRefModelFactory">Channel reference model factory.</param>
        /// <param name="packageService">Package Service</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="propertyValidator">The property validator.</param>
        /// <param name="additionalDeleteOperations">Additional delete operations</param>
        /// <param name="additionalDisconnectOperations">Additional disconnect operations</param>
        /// <param name="componentContentRestrictionServiceCreator">Component content restriction service creator.</param>
        /// <param name="projectPackageCollection">Project device package collection.</param>
        /// <param name="sensorVisualizationService">Sensor visualization service.</param>
        /// <param name="slotConnectionService">Slot connection service</param>
        public ComponentService(
            IRepositoryFactory factory, 
            IChannelService channelService, 
            IComponentModelFactory componentModelFactory,
            ISmartIndexCalculator smartIndexCalculator, 
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService, 
            IChannelRefModelFactory channelRefModelFactory, 
            IPackageService packageService, 
            IEventAggregator eventAggregator, 
            IPropertyValidator propertyValidator, 
            Lazy<IEnumerable<IAdditionalDeleteConnectionOperation>> additionalDeleteOperations, 
            Lazy<IEnumerable<IAdditionalDisconnectConnectionOperation>> additionalDisconnectOperations, 
            Func<IComponentService, IComponentContentRestrictionService> componentContentRestrictionServiceCreator, 
            IProjectDevicePackageCollection projectPackageCollection, 
            ISensorVisualizationService sensorVisualizationService, 
            ISlotConnectionService slotConnectionService)
        {
            this.eventAggregator = eventAggregator;
            this.propertyValidator = propertyValidator;
            this.additionalDeleteOperations = additionalDeleteOperations;
            this.additionalDisconnectOperations = additionalDisconnectOperations;
            this.projectPackageCollection = projectPackageCollection;
            this.componentModelFactory = componentModelFactory;
            repositoryFactory = factory;
            this.channelService = channelService;
            this.smartIndexCalculator = smartIndexCalculator;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
            this.channelRefModelFactory = channelRefModelFactory;
            this.packageService = packageService;
            this.sensorVisualizationService = sensorVisualizationService;
            this.slotConnectionService = slotConnectionService;
            // Subscribed with a strong reference through the aggregator. This keeps the service
            // alive as long as the aggregator is alive.
            eventAggregator?.GetEvent<ChangingZoneEvent>()?.Subscribe(OnChangingZone);
            // The restriction service is created last with this instance, so it gets a fully
            // assigned service.
            componentContentRestrictionService = componentContentRestrictionServiceCreator(this);
        }

        #endregion

        #region IComponentService Members

        /// <summary>
        /// Creates component model and adds it to given repository
        /// </summary>
        /// <param name="locationModel">Location model that should have the current component as associated entity.</param>
        /// <param name="packageComponentModel">Package component model for that the modelling component should be created.</param>
        /// <param name="subDeviceModel">Subdevice model</param>
        /// <param name="repository">Repository that the model should be added to.</param>
        /// <param name="predecessor">Predecessor.</param>
        /// <param name="successor">Successor.</param>
        /// <returns>
        /// Returns the create component result
        /// </returns>
        public ICreateComponentResult TryAddComponent(ILocationModel locationModel, IPackageComponentModel packageComponentModel, ISubDeviceModel subDeviceModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor)
        {
            if (packageComponentModel != null)
            {
                // Placement is refused when a component already in the location provides an
                // extension sub component of the same type as one of the new component's.
                var collidingComponent = GetCollidingComponents(locationModel, packageComponentModel, repository).FirstOrDefault();
                if (collidingComponent != null)
                {
                    return new CreateComponentResult
                    {
                        AddResult = false,
                        Messages = new[] { string.Format(Resources.CannotCreateElement, collidingComponent.EntityName) }
                    };
                }

                var component = this.Create(packageComponentModel, subDeviceModel, locationModel, repository, predecessor, successor);
                // The reported position is a new smart index between the given neighbors.
                return new CreateComponentResult {AddResult = true, CreatedComponent = component, Position = CreatePosition(predecessor, successor)};
            }

            return new CreateComponentResult { AddResult = false };
        }

        /// <summary>
        /// Creates sub component model and adds it to given repository
        /// </summary>
        /// <param name="locationModel">Location model that should have the current component as associated entity.</param>
        /// <param name="packageSubComponentModel">Package subcomponent model for that the modelling component should be created.</param>
        /// <param name="repository">Repository that the model should be added to.</param>
        /// <param name="predecessor">Predecessor.</param>
        /// <param name="successor">Successor.</param>
        /// <param name="componentModel">Component model.</param>
        /// <returns>
        /// Returns the create sub component result
        /// </returns>
        public ICreateSubComponentResult TryAddSubComponent(ILocationModel locationModel, IPackageSubComponentModel packageSubComponentModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor, IComponentModel componentModel = null)
        {            
            // An unknown package yields an empty set of possible parents, so the code below finds
            // no matches.
            var parentPackageDeviceModel = this.projectPackageCollection[packageSubComponentModel.PackageId];
            var possibleParents = parentPackageDeviceModel?.GetPossibleParentsForSubComponent(packageSubComponentModel).ToArray() ?? Array.Empty<IPackageComponentModel>();
            if (componentModel != null)
            {
                // An explicitly given parent skips the search in the location.
                return this.AddSubComponentInternal(locationModel, packageSubComponentModel, repository, predecessor, successor, componentModel);
            }

            var locatedComponents = repository.GetAssociatedEntities<IComponentModel>(locationModel, Associations.LocationToDevice).ToArray();

            if (locatedComponents.Any())
            {
                // Exactly one matching parent in the location is used directly. Two or more
                // matches make the choice ambiguous and are rejected.
                if (NotMoreThanOnePossibleParentLocated(locatedComponents, possibleParents))
                {
                    var foundParent = locatedComponents.FirstOrDefault(component => possibleParents?.FirstOrDefault(possibleComponent => component.TypeUrn.Equals(possibleComponent.TypeUrn)) != null);
                    if (foundParent != null)
                    {
                        return this.AddSubComponentInternal(locationModel, packageSubComponentModel, repository, predecessor, successor, foundParent);
                    }
                }
                else
                {
                    
                    return new CreateSubComponentResult
                    {
                        AddResult = CreateSubComponentResultEnum.Invalid,
                        Messages = new[] { Resources.IllegalCountOfLocatedComponents }
                    };
                   
                }
            }

            // When no parent fits, the caller must pick one. Candidates are left out when their
            // extensions would collide with components already in the location.
            var unambiguousParents = this.GetUnambiguousPossibleParents(locationModel, packageSubComponentModel, possibleParents);
            return new CreateSubComponentResult
            {
                PossibleParents = unambiguousParents,
                AddResult = CreateSubComponentResultEnum.ParentMissing
            };
        }

        /// <summary>
        /// Creates the component model.
        /// </summary>
        /// <param name="devicePackageComponentModel"></param>
        /// <param name="subDeviceModel">Subdevice model</param>
        /// <param name="repository"></param>
        /// <returns>
        /// Returns a component model
        /// </returns>
        public IComponentModel CreateComponentModel(IPackageComponentModel devicePackageComponentModel, ISubDeviceModel subDeviceModel, IRepository repository)
        {
            var components = this.GetComponents(subDeviceModel, repository);
            var componentModel = this.componentModelFactory.Create(devicePackageComponentModel, subDeviceModel, components);
            repository.Create(componentModel);

            // The filter is only passed when the component has at least one slot; otherwise null
            // is passed and the channel service receives no filter.
            Predicate<IChannelModel> channelEvaluation = componentModel.SlotDefinitions?.Slots.Any() ?? false ? this.createChannelEvaluation(componentModel.SlotDefinitions) : null;
            // The returned string is the smart index of the last created channel and is the
            // starting point for the indexes that follow.
            var predecessor = this.channelService.CreateComponentChannels(devicePackageComponentModel, componentModel, repository, channelEvaluation);

            // Apply sub components and channel refs
            predecessor = this.CreateContainedSubComponents(devicePackageComponentModel, componentModel, repository, predecessor);
            this.CreateChannelRefs(devicePackageComponentModel, componentModel, null, repository, predecessor);

            // Published after all children exist, so subscribers see the complete component. The
            // parent id is taken from the sub device id and may be null.
            this.eventAggregator?.GetEvent<AddedComponentEvent>()?.Publish(new ComponentChangedEventArgs(componentModel.Id, subDeviceModel?.Id?.GetParentIdObject(), repository));

            return componentModel;
        }

        /// <summary>
        /// Creates a sub component model based on device package element for the given component model.
        /// </summary>
        /// <param name="devicePackageSubComponentModel">The sub component from device package that should be created.</param>
        /// <param name="componentModel">The component that the created sub component should be associated with.</param>
        /// <param name="repository">The repository</param>
        /// <param name="predecessor">Predecessor</param>
        /// <param name="successor">Successor</param>
        /// <returns>Returns a component model</returns>
        public ISubComponentModel Create(IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor)
        {
            var devicePackageComponentModel = this.GetPackageComponent(devicePackageSubComponentModel.PackageId, componentModel.TypeUrn);
            return this.CreateSubComponent(devicePackageComponentModel, devicePackageSubComponentModel, componentModel, predecessor, successor, repository);
        }

        /// <summary>
        /// Deletes given component model from database.
        /// Logs the structural change of the project.
        /// </summary>
        /// <param name="componentModel">The component that should be deleted.</param>
        public void Delete(IComponentModelBase componentModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.Delete(componentModel, repository);
                // The change log key differs for components and sub components, and the entity
                // name is logged as literal text rather than as a localization key.
                repository.SaveChanges(componentModel is IComponentModel ? "ChangeLogDeleteComponent" : "ChangeLogDeleteSubComponent",
                                         new LocalizationElement(componentModel.EntityName, isResource: false));
            }
        }

        /// <summary>
        /// Removes given component model from database.
        /// </summary>
        /// <param name="componentModel">The component that should be removed.</param>
        /// <param name="repository">Repository to remove component model from</param>
        public void Delete(IComponentModelBase componentModel, IRepository repository)
        {
            // Visualizations are removed and channel views reset while the channels and their
            // associations still exist, since both steps look them up through the repository.
            this.DeleteRelatedVisualizationsAndResetChannelviews(repository, componentModel);
            this.resolveDataPointInvalidityService.Value.RemoveReferences(this.GetChannels(componentModel, repository), repository);
            this.ClearChannelRefsAndConnectors(componentModel, repository);
            if (componentModel is IComponentModel component)
            {
                // Sub components are cleaned up in the same way as the component itself. They are
                // not deleted one by one here.
                foreach (var subComponent in this.GetSubComponents(component, repository))
                {
                    this.DeleteRelatedVisualizationsAndResetChannelviews(repository, subComponent);
                    this.ClearChannelRefsAndConnectors(subComponent, repository);
                    this.resolveDataPointInvalidityService.Value.RemoveReferences(this.GetChannels(subComponent, repository), repository);
                }
            }
            

            // The event is published before the component is deleted, so handlers can still
            // resolve the parent physical device and the component in the repository.
            this.eventAggregator?.GetEvent<DeletedComponentEvent>()?.Publish(
                new ComponentChangedEventArgs(
                    componentModel.Id,
                    repository.GetParent<IPhysicalDeviceModel>(componentModel)?.Id,
                    repository));

            repository.Delete(componentModel);
        }

        /// <summary>
        /// Gets all channel models related to the given component model from the database.
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        /// <param name="repo">Repository.</param>
        /// <returns>
        /// Returns a set of channel models
        /// </returns>
        public IObservableCollection<IChannelModel> GetChannels(IComponentModelBase componentModel, IRepository repo = null)
        {
            using (var repository = this.repositoryFactory.CreateRepository(repo))
            {
                return repository.GetChildCollection<IChannelModel>(componentModel, QualifiedNames.ContainsChannel);
            }
        }

        /// <summary>
        /// Gets the locations that are associated to the given component model from the database.
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        /// <returns>
        /// Returns a list of locations
        /// </returns>
        public IObservableCollection<ILocationModel> GetAssociatedLocations(IComponentModelBase componentModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<ILocationModel>(componentModel, Associations.DeviceToLocation);
            }
        }

        /// <summary>
        /// Gets the components related to a location from database.
        /// </summary>
        /// <param name="locationModel">The location.</param>
        /// <param name="repo">The repository.</param>
        /// <returns>
        /// The component models
        /// </returns>
        public IEnumerable<IComponentModel> GetAssociatedComponents(ILocationModel locationModel, IRepository repo = null)
        {
            using (var repository = this.repositoryFactory.CreateRepository(repo))
            {
                return repository.GetAssociatedEntities<IComponentModel>(locationModel, Associations.LocationToDevice);
            }
        }

        /// <summary>
        /// Gets the components from database that are connected to the given subdevice.
        /// </summary>
        /// <param name="parent">The subdevice.</param>
        /// <param name="repo">Repository</param>
        /// <returns>
        /// Returns a set of component models
        /// </returns>
        public IObservableCollection<IComponentModel> GetComponents(IServiceObject parent, IRepository repo = null)
        {
            using (var repository = this.repositoryFactory.CreateRepository(repo))
            {
                return repository.GetChildCollection<IComponentModel>(parent, QualifiedNames.ContainsComponent);
            }
        }

        /// <summary>
        /// Gets the component the given sub component belongs to.
        /// </summary>
        /// <param name="subComponent">The sub component model.</param>
        /// <returns>
        /// Returns a component model
        /// </returns>
        public IComponentModel GetHostComponent(ISubComponentModel subComponent)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetParent<IComponentModel>(subComponent);
            }
        }

        /// <summary>
        /// Gets the sub components related to a specified component.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="repo">Repository</param>
        /// <returns>
        /// Returns a set of sub component models for the specified component
        /// </returns>
        public IObservableCollection<ISubComponentModel> GetSubComponents(IComponentModel component, IRepository repo = null)
        {
            using (var repository = this.repositoryFactory.CreateRepository(repo))
            {
                return repository.GetChildCollection<ISubComponentModel>(component, QualifiedNames.ContainsSubComponents);
            }
        }

        /// <summary>
        /// Returns the sub components of the component model that have the given type urn.
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        /// <param name="subComponentUrn">The sub component urn.</param>
        /// <param name="repository">The repository.</param>
        /// <returns>
        /// The sub components
        /// </returns>
        public IEnumerable<ISubComponentModel> GetSubComponentsByUrn(IComponentModel componentModel, string subComponentUrn, IRepository repository)
        {
            return this.GetSubComponents(componentModel, repository).Where(sc => sc.TypeUrn.Equals(subComponentUrn));
        }

        /// <summary>
        /// Returns the childs of the component model that have a parameter hint referencing a Obvobex-Parameter
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        /// <returns>
        /// The list of component channel model
        /// </returns>
        public IEnumerable<IChannelModel> GetChildChannelsWithParameters(IComponentModelBase componentModel)
        {
            var channels = this.GetChannels(componentModel);
            if (channels != null)
            {
                return channels.Where(channelModel => channelModel.Parameters.Any(p => p.ObvobexHint != ObvobexHintEnum.Hide));
            }

            return new List<IChannelModel>();
        }

        /// <summary>
        /// Updates the given component model on database.
        /// </summary>
        /// <param name="model">The component model that should be updated.</param>
        public void Update(IComponentModelBase model)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(model);
                repository.SaveChanges("ChangeLogUpdatedComponent", new LocalizationElement(model.EntityName, isResource: false));
            }
        }

        public void ComponentChanged(IServiceObject serviceObject, IRepository repository)
        {
            using (var repo = this.repositoryFactory.CreateRepository(repository))
            {
                var component = serviceObject as IComponentModel ?? repo.GetParent<IComponentModel>(serviceObject);
                if (component != null)
                {
                    var subDevice = repo.GetParent<IPhysicalDeviceModel>(component);
                    // Throws when the component has no physical device parent, because the sub
                    // device is not null-checked.
                    this.eventAggregator.GetEvent<ChangedComponentEvent>().Publish(new ComponentChangedEventArgs(component.Id, subDevice.Id, repo));
                }
            }
        }

        public bool IsContainedComponent(ISubComponentModel model)
        {
            var subComponent = this.packageService.GetSubComponent(model, null);
            return subComponent?.Type.Equals(SubComponentType.Contains) ?? false;
        }

        public void SetUniqueLogicalName(IComponentModel componentModel, ISubDeviceModel subDevice, IRepository repository = null)
        {
            // Names are compared exactly, as given by the default string comparer of the HashSet.
            var names = new HashSet<string>(this.GetComponents(subDevice, repository).Select(me => me.LogicalName));
            componentModel.LogicalName = this.propertyValidator.CreateLogicalName(names, componentModel.LogicalName);
        }

        public void SetEntityNameCopy(IComponentModel entityCopy, IServiceObject parent, IRepository repository = null)
        {
            var names = new HashSet<string>(this.GetComponents(parent, repository).Select(me => me.EntityName));
            this.propertyValidator.SetEntityNameCopy(names, entityCopy);
        }

        public void SetParameterToDefault(IGenericParameterHostModel componentModel, string key)
        {
            var parameter = componentModel.Parameters.FirstOrDefault(p => p.Key == key);
            // An unknown key leaves the parameters unchanged.
            parameter?.SetValue(parameter.DefaultValue);
        }

        public IComponentModelBase GetHostingComponent<TChannel>(TChannel channelOrReference) where TChannel : IChannelSimpleModel
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetParent<IComponentModelBase>(channelOrReference);
            }
        }

        public IPackageComponentModel GetPackageComponent(string packageId, string typeUrn)
        {
            var package = this.projectPackageCollection[packageId];
            return package?.GetComponentByTypeUrn(typeUrn);
        }

        public IEnumerable<IComponentModel> GetCollidingComponents(ILocationModel locationModel, IPackageComponentModel packageComponentModel, IRepository repository, params IComponentModel[] ignoredComponents)
        {
            return this.GetCollidingComponents(repository.GetAssociatedEntities<IComponentModel>(locationModel, Associations.LocationToDevice).ToArray(), packageComponentModel, repository, ignoredComponents);
        }

        /// <summary>
        /// Gets colliding (components that already implement the possible sub components) components of a given location.
        /// </summary>
        /// <param name="locatedComponents">Components that are located in the given location.</param>
        /// <param name="packageComponentModel">Source package component.</param>
        /// <param name="repository">Repository to use.</param>
        /// <param name="ignoredComponents">Optional components that shall be ignored.</param>
        /// <returns></returns>
        public IEnumerable<IComponentModel> GetCollidingComponents(IEnumerable<IComponentModel> locatedComponents, IPackageComponentModel packageComponentModel, IRepository repository, params IComponentModel[] ignoredComponents)
        {            
            var toBeAddedComponentExtensions = packageComponentModel.ExtensionComponents.ToArray();
            // Components are matched by the inner id value, so ignored components count as equal
            // even when their id objects differ.
            foreach (var locatedComponent in locatedComponents.Where(component => !ignoredComponents.Any(ignoredComponent => component.Id.Id.Equals(ignoredComponent.Id.Id))).ToArray())
            {
                // The located component's package entry is looked up in the package of the new
                // component.
                var alreadyLocatedExtensionComponents = this.GetPackageComponent(packageComponentModel.PackageId, locatedComponent.TypeUrn).ExtensionComponents;
                foreach (var packageSubComponent in alreadyLocatedExtensionComponents)
                {
                    // A located component is returned once for each matching extension, so the
                    // same component can appear more than once.
                    if (toBeAddedComponentExtensions.Any(toBeAddedComponentExtension => toBeAddedComponentExtension.TypeUrn.Equals(packageSubComponent.TypeUrn)))
                    {
                        yield return locatedComponent;
                    }
                }
            }
        }

        #endregion

        private static ISmartIndex CreatePosition(ISmartIndex predecessor, ISmartIndex successor)
        {
            return new SmartIndex(predecessor, successor);
        }

        #region Private Methods

        /// <summary>
        /// Returns true for channels with no slot id or whose slot id no slot or merged slot
        /// mentions, so such channels are always created.
        /// </summary>
        private static bool CheckSlotChannelEnabled(ISlotDefinitionsModel slotDefinitions, IChannelModel channel)
        {
            var channelSlotId = channel.SlotId;
            if (channelSlotId != null && !string.IsNullOrEmpty(channelSlotId))
            {
                // Regular slots and merged slots are searched together, so a channel tied to a
                // merged slot is filtered the same way.
                var slotsAndMergedSlots = (slotDefinitions.Slots.Cast<ISlotModelBase>().Concat(slotDefinitions.MergedSlots)).ToArray();
                if (slotsAndMergedSlots != null && slotsAndMergedSlots.Any(slot => IsRelatedChannel(slot, channelSlotId)))
                {
                    // Only the default channel of each enabled slot counts. A slot-related channel
                    // that is not such a default, or whose slot is disabled, is not created.
                    var enabledSlots = slotsAndMergedSlots.Where(slot => slot.Enabled).ToArray();
                    if (enabledSlots != null)
                    {
                        var enabledChannels =
                            enabledSlots.SelectWhere(slot => slot.SlotChannels.FirstOrDefault(ch => ch.Default), slotCh => slotCh != null)
                                        .Distinct().ToArray();

                        if (enabledChannels != null)
                        {
                            return enabledChannels.Any(enabledChannel => enabledChannel.Id.Equals(channel.SlotId));
                        }
                    }

                    // A channel that belongs to a slot but matches no enabled default is rejected.
                    return false;
                }
                
            }

            return true;
        }

        /// <summary>
        /// A slot channel matches when the slot id equals its own id or the id of the channel its
        /// create function works over.
        /// </summary>
        private static bool IsRelatedChannel(ISlotModelBase slot, string slotId)
        {
            return slot.SlotChannels.Any(slotChannel =>
                                            slotId.Equals(slotChannel.Id) ||
                                            slotId.Equals(slotChannel.CreateFunction?.OverChannelId));
        }

        private void OnChangingZone(ChangingZoneEventArgs obj)
        {
            // Only zone changes on this line type affect the components in the affected locations.
            if (obj.Zone is IDcsLineModel)
            {
                foreach (var location in obj.Locations)
                {
                    foreach (var component in GetAssociatedComponents(location, obj.Repository))
                    {
                        var subDevice = obj.Repository.GetParent<IPhysicalDeviceModel>(component);
                        eventAggregator.GetEvent<ChangedComponentEvent>().Publish(new ComponentChangedEventArgs(component.Id, subDevice.Id, obj.Repository));
                        // The component is fetched again by id from the event repository and
                        // marked as updated, after its change event has been published.
                        var component2 = obj.Repository.GetById<IComponentModel>(component.Id);
                        obj.Repository.Update(component2);
                    }
                }
            }
        }

        private string CreateContainedSubComponents(IPackageComponentModel devicePackageComponentModel, IComponentModel componentModel, IRepository repository, string predecessorSmartIndex)
        {
            var startSmartIndex = predecessorSmartIndex;
            foreach (var devicePackageSubComponentModel in devicePackageComponentModel.SubComponents.Where(sc => sc.Type.Equals(SubComponentType.Contains)))
            {
                // A null predecessor falls back to the fixed index "1", so the first contained sub
                // component still gets a defined starting position.
                var from = startSmartIndex??"1";
                // Each contained sub component takes the previous one's smart index as its
                // predecessor, so they are chained in package order and the last index is handed
                // on to the channel refs.
                startSmartIndex = this.CreateSubComponent(devicePackageComponentModel,
                                                    devicePackageSubComponentModel,
                                                    componentModel,
                                                    // This predecessor points to a fixed string, because they should not get reindexed
                                                    new SmartIndex(() => from, newValue => { }),
                                                    null, repository).SmartIndex;                
            }

            return startSmartIndex;
        }

        private ISubComponentModel CreateSubComponent(IPackageComponentModel devicePackageComponentModel, IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel, ISmartIndex predecessor, ISmartIndex successor, IRepository repository)
        {            
            var existingSubComponents = this.GetSubComponents(componentModel, repository);
            var subComponentModel = this.componentModelFactory.Create(devicePackageSubComponentModel, componentModel, existingSubComponents);
            subComponentModel.SmartIndex = this.smartIndexCalculator.Execute(subComponentModel, predecessor, successor);
            repository.Create(subComponentModel);
            var channelRefPredecessor = this.channelService.CreateSubComponentChannels(devicePackageComponentModel, devicePackageSubComponentModel, subComponentModel, repository);
            this.CreateChannelRefs(devicePackageSubComponentModel, componentModel, subComponentModel, repository, channelRefPredecessor);
            return subComponentModel;
        }

        private void CreateChannelRefs(IPackageComponentModelBase devicePackageComponentModel, IComponentModel componentModel, ISubComponentModel subComponentModel, IRepository repository, string predecessorSmartIndex)
        {
            var tempCreateChannelRefPredecessor = predecessorSmartIndex;
            var createdChannelRefs = new List<IChannelRefModel>();
            foreach (var packageChannelRefModel in devicePackageComponentModel.ChannelRefDictionary.Values)
            {
                // Instances are numbered from 1 to Count inclusive. A count of zero creates no
                // reference for that entry.
                for (var instance = 1; instance <= packageChannelRefModel.Count; instance++)
                {
                    // Earlier refs of this call are passed in so the factory can see them,
                    // together with the smart index of the ref created just before.
                    var channelRefModel = this.channelRefModelFactory.Create(packageChannelRefModel, componentModel, subComponentModel, instance, createdChannelRefs, tempCreateChannelRefPredecessor);
                    createdChannelRefs.Add(channelRefModel);

                    repository.Create(channelRefModel);
                    // Chains the indexes so each reference follows the one created before it.
                    tempCreateChannelRefPredecessor = channelRefModel.SmartIndex;
                }
            }
        }

        /// <summary>
        /// If a subcomponent or component has been deleted, this method deactivates all channelrefs that could be connected to it.
        /// </summary>
        /// <param name="repository">Repository to exective operation on.</param>
        /// <param name="component">Component whose channels will be affected.</param>
        private void ClearChannelRefsAndConnectors(IComponentModelBase component, IRepository repository)
        {
            var removedConnections = new List<IChannelRefModel>();
            var componentChannels = this.GetChannels(component, repository)?.ToArray() ?? Array.Empty<IChannelModel>();
            // Disconnect operations run once for the component itself, with no channel, before its
            // channels are processed.
            foreach (var op in this.additionalDisconnectOperations.Value.Where(op => op.CanExecute(component, null, repository)))
            {
                op.Execute(component, null, repository);
            }

            foreach (var channel in componentChannels)
            {
                // Only enabled refs are processed, so refs already deactivated are skipped.
                var connectedChannelRefs = this.GetAssociatedChannelRefs(channel, repository).Where(chRef => chRef.Enabled).ToArray();
                foreach (var channelRef in connectedChannelRefs)
                {
                    var referencedComponent = repository.GetParent<IComponentModelBase>(channelRef);
                    // The CanExecute check uses no list, so it never records anything. Only
                    // Execute below records removed connections.
                    foreach (var op in this.additionalDeleteOperations.Value.Where(op => op.CanExecute(referencedComponent, channel, repository, reference => this.EvaluateDeleteCondition(reference))))
                    {
                        op.Execute(referencedComponent, channel, repository, reference => EvaluateDeleteCondition(reference, removedConnections));
                    }
                    // The ref is kept but disabled and hidden rather than deleted.
                    this.DeActivateChannelRef(false, channelRef, repository);
                }
            }
        }

        /// <summary>
        /// Accepts only a tuple of channel ref and an int of at least 1. With a list given, each
        /// ref is accepted at most once and recorded, so repeated delete callbacks for one
        /// connection run once.
        /// </summary>
        private bool EvaluateDeleteCondition(object obj, IList<IChannelRefModel> removedConnections = null)
        {
            if (obj is Tuple<IChannelRefModel, int> t && t.Item2 >= 1)
            {
                if (removedConnections == null || !removedConnections.Contains(t.Item1))
                {
                    removedConnections?.Add(t.Item1);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Gets the channel refs associated to given channel or component.
        /// </summary>
        /// <param name="channelOrComponent">The channel.</param>
        /// <param name="repository">The used repository.</param>
        /// <returns>Returns the associated channel refs.</returns>
        private IObservableCollection<IChannelRefModel> GetAssociatedChannelRefs(IServiceObject channelOrComponent, IRepository repository)
        {
            return repository.GetAssociatedEntities<IChannelRefModel>(channelOrComponent, Associations.ConnectsChannel);
        }

        /// <summary>
        ///     Deactivates the given channel ref.
        /// </summary>
        /// <param name="activation">if set to <c>true</c> [activation].</param>
        /// <param name="channelRef">The channel reference.</param>
        /// <param name="repository">The repository.</param>
        private void DeActivateChannelRef(bool activation, IChannelRefModel channelRef, IRepository repository)
        {
            channelRef.Enabled = activation;
            channelRef.Visible = activation;
            repository.Update(channelRef);
        }

        private IPackageComponentModel[] GetUnambiguousPossibleParents(ILocationModel locationModel, IPackageSubComponentModel subComponentModel, IPackageComponentModel[] possibleParents)
        {
            IEnumerable<IPackageComponentModel> ambiguousParents;
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var locatedComponentsPackage = repository.GetAssociatedEntities<IComponentModel>(locationModel, Associations.LocationToDevice).ToArray()
                                                         .Select(component => this.GetPackageComponent(subComponentModel.PackageId, component.TypeUrn)).Where(package => package != null).Distinct()
                                                         .ToArray();
                var possibleExtensionSubComponents = locatedComponentsPackage.SelectMany(component => component.ExtensionComponents).ToArray();
                // Parents whose extensions match any extension already provided in the location
                // are treated as ambiguous.
                ambiguousParents = possibleParents.Where(possibleComponent => possibleComponent.ExtensionComponents
                                                                         .Any(subComponent => 
                                                                             possibleExtensionSubComponents.Any(possibleLocatedSubComponent => possibleLocatedSubComponent.TypeUrn.Equals(subComponent.TypeUrn))));
            }

            return possibleParents.Where(possibleComponent => !ambiguousParents.Any(component => possibleComponent.TypeUrn.Equals(component.TypeUrn))).ToArray();
        }

        /// <summary>
        /// Checks if there is not more than one possible located parent
        /// </summary>
        /// <param name="locatedComponents">An array of located components</param>
        /// <param name="possibleParents">Array of IPackageComponentModel.</param>
        /// <returns>True if and only if not more than one possible parent is located</returns>
        private bool NotMoreThanOnePossibleParentLocated(IComponentModel[] locatedComponents, IPackageComponentModel[] possibleParents)
        {
            // Counts each located component once for every possible parent with the same type urn,
            // so duplicate parents in the array inflate the count.
            var countLocated = locatedComponents.Sum(comp => possibleParents.Count(possibleComp => possibleComp.TypeUrn.Equals(comp.TypeUrn)));
            return countLocated <= 1;
        }

        /// <summary>
        ///     Creates component model.
        /// </summary>
        /// <param name="devicePackageComponentModel">The package component.</param>
        /// <param name="subDeviceModel">Subdevice model</param>
        /// <param name="locationModel">The location model.</param>
        /// <param name="repository">The repository</param>
        /// <param name="predecessor">The predecessor.</param>
        /// <param name="successor">The successor.</param>
        /// <returns></returns>
        private IComponentModel Create(IPackageComponentModel devicePackageComponentModel, ISubDeviceModel subDeviceModel, ILocationModel locationModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor)
        {
            // New component is created
            var component = this.CreateComponentModel(devicePackageComponentModel, subDeviceModel, repository);

            // Create association between component and location
            repository.CreateAssociation(locationModel, component, Associations.LocationToDevice, predecessor, successor);
            return component;
        }

        /// <summary>
        /// Adds the sub component to repository.
        /// </summary>
        /// <param name="locationModel">The location model.</param>
        /// <param name="packageSubComponentModel">The package sub-component model.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="predecessor">The predecessor.</param>
        /// <param name="successor">The successor.</param>
        /// <param name="foundParent">The found parent.</param>
        /// <returns></returns>
        private ICreateSubComponentResult AddSubComponentInternal(ILocationModel locationModel, IPackageSubComponentModel packageSubComponentModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor, IComponentModel foundParent)
        {
            // The content restriction is checked before anything is created. A refusal is reported
            // with the same result code as too many parents in the location.
            var restrictionResult = this.componentContentRestrictionService.CanAddSubComponent(foundParent, packageSubComponentModel.TypeUrn);
            if (!restrictionResult.RestrictionOk)
            {
                return new CreateSubComponentResult()
                {
                    AddResult = CreateSubComponentResultEnum.Invalid,
                    Messages = new[] { restrictionResult.RestrictionErrorMessage }
                };
            }

            var subComponent = this.Create(packageSubComponentModel, foundParent, locationModel, repository, predecessor, successor);
            // Only sub component creation saves here. The repository passed in is saved with a
            // change log entry for the new sub component.
            repository.SaveChanges("ChangeLogCreateSubComponent", new LocalizationElement(subComponent.EntityName, isResource: false));

            return new CreateSubComponentResult
            {
                AddResult = CreateSubComponentResultEnum.Added,
                CreatedSubComponent = subComponent
            };
        }


        private ISubComponentModel Create(IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel, ILocationModel locationModel, IRepository repository, ISmartIndex predecessor, ISmartIndex successor)
        {
            var subComponent = this.Create(devicePackageSubComponentModel, componentModel, repository, predecessor, successor);

            // Create association between sub component and location
            repository.CreateAssociation(locationModel, subComponent, Associations.LocationToSubDevice, predecessor, successor);
            return subComponent;
        }

        private void DeleteRelatedVisualizationsAndResetChannelviews(IRepository repository, IComponentModelBase componentModel)
        {
            var channels = repository.GetChildCollection<IChannelModel>(componentModel, QualifiedNames.ContainsChannel)?.ToArray();

            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    this.DeleteRelatedVisualizations(channel, repository);
                    this.ResetRelatedChannelviews(componentModel, channel, repository);
                }
            }
        }

        private void DeleteRelatedVisualizations(IChannelModel componentChannel, IRepository repository)
        {
            // The sensor visualization is only deleted when the channel has channel views through
            // the contains association.
            var channelviews = repository.GetAssociatedEntities<IChannelviewModel>(componentChannel, Associations.ContainsChannel);
            if (channelviews?.Any() ?? false)
            {
                this.sensorVisualizationService.DeleteSensorVisualization(componentChannel, repository);
            }
        }

        private void ResetRelatedChannelviews(IComponentModelBase componentModel, IChannelModel componentChannel, IRepository repository)
        {
            var childConnectedChannelviews = repository.GetAssociatedEntities<IChannelviewModel>(componentChannel, Associations.ChannelviewToChannel)?.ToArray();
            if (childConnectedChannelviews != null && childConnectedChannelviews.Any())
            {
                // Consumers connected to this channel's slot are disconnected when any channel
                // view points to the channel.
                this.slotConnectionService.DisconnectConsumers(componentModel, componentChannel.SlotId, repository);
            }
        }

        #endregion
    }
}

/*
 * Builds view models for the building structure tree. GetEntryPoint finds the project's root
 * location, and Create wraps a location model in a location view model whose children are built
 * lazily. The child collection combines sub-locations with the associated devices, functions,
 * alarm components, components and sub-components. Each of these is turned into a view model by
 * the matching injected creator, with an observer attached to its source collection.
 * CreateViewModel sends a single model to the same creators by its runtime type. Each lookup opens
 * its own short-lived repository and disposes it before returning.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Ui.Interfaces.Channels;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using QN = Selsatia.Sollemex.Universal.Types.QualifiedName;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class BuildingFactory : IBuildingFactory, IViewModelCreator<ILocationModel, ILocationViewModel>
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Receives the location model together with the Lazy child collection, so nothing under
        /// the location is built until that Lazy is read.
        /// </summary>
        private readonly Func<ILocationModel, Lazy<IViewModelCollection<IViewModel>>, ILocationViewModel> locationViewModelCreator;
        /// <summary>
        /// One creator per child model kind. CreateViewModel and CreateChildCollection both use
        /// these, so a device, function or component gets the same tile type whichever path builds
        /// it.
        /// </summary>
        private readonly IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel> deviceViewModelCreator;
        private readonly IViewModelCreator<IFunctionModel, IFunctionTileViewModel> functionViewModelCreator;
        private readonly IViewModelCreator<IAlarmComponentModel, IAlarmComponentTileViewModel> alarmComponentTileViewModelCreator;
        private readonly IViewModelCreator<IComponentModel, IComponentTileViewModel> componentTileViewModelCreator;
        private readonly IViewModelCreator<ISubComponentModel, ISubComponentTileViewModel> subComponentTileViewModelCreator;
        private readonly IViewModelCreator<IChannelModel, IChannelTileViewModel> channelTileViewModelCreator;
        private readonly IViewModelCreator<IChannelRefModel, IChannelRefTileViewModel> channelRefTileViewModelCreator;
        private readonly IComponentService componentService;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;

        public BuildingFactory(IViewModelCreator<IPhysicalDeviceModel, IDeviceViewModel> deviceViewModelCreator,
            IViewModelCreator<IFunctionModel, IFunctionTileViewModel> functionViewModelCreator,
            ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory,
            IViewModelCreator<IAlarmComponentModel, IAlarmComponentTileViewModel>
                alarmComponentTileViewModelCreator, Func<ILocationModel,
                Lazy<IViewModelCollection<IViewModel>>, ILocationViewModel> locationViewModelCreator, 
            IViewModelCreator<IComponentModel, IComponentTileViewModel> componentTileViewModelCreator,
            IViewModelCreator<ISubComponentModel, ISubComponentTileViewModel> subComponentTileViewModelCreator,
            IViewModelCreator<IChannelModel, IChannelTileViewModel> channelTileViewModelCreator,
            IViewModelCreator<IChannelRefModel, IChannelRefTileViewModel> channelRefTileViewModelCreator,
            IComponentService componentService, IProjectDevicePackageCollection projectDevicePackageCollection)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.locationViewModelCreator = locationViewModelCreator;
            this.deviceViewModelCreator = deviceViewModelCreator;
            this.functionViewModelCreator = functionViewModelCreator;
            this.alarmComponentTileViewModelCreator = alarmComponentTileViewModelCreator;
            this.componentTileViewModelCreator = componentTileViewModelCreator;
            this.subComponentTileViewModelCreator = subComponentTileViewModelCreator;
            this.channelTileViewModelCreator = channelTileViewModelCreator;
            this.channelRefTileViewModelCreator = channelRefTileViewModelCreator;
            this.componentService = componentService;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
        }

        /// <summary>
        /// Single throws unless the project has exactly one location collection (the building entry
        /// point) among its top-level locations.
        /// </summary>
        public ILocationModel GetEntryPoint()
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The project is read from the provider on every call, so the result follows
                // whichever project is open at that moment.
                var project = this.currentProjectProvider.GetCurrentOpenedProject();
                return repository.GetChildCollection<ILocationModel>(project, QN.Location).Single(m => m.Type.Equals(TypedElementTypeEnum.Location) && m.SubType.Equals(TypedElementSubTypeEnum.Collection));
            }
        }

        public ILocationViewModel Create(ILocationModel instance)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The children query runs now, inside this repository, while turning the children
                // into view models is deferred to the Lazy below.
                var children = repository.GetChildCollection<ILocationModel>(instance, QN.Location);
                // The factory runs when the Lazy is first read, which can be after this using
                // block has closed. CreateChildCollection therefore opens a repository of its own
                // rather than reusing this one.
                var viewModels = new Lazy<IViewModelCollection<IViewModel>>(() => this.CreateChildCollection(instance, children));
                var viewModel = this.locationViewModelCreator(instance, viewModels);
                // Only a null result marks a leaf. A location whose child collection is empty
                // still gets IsEndOfLocationTree false.
                viewModel.IsEndOfLocationTree = (children == null);
                return viewModel;
            }
        }

        /// <summary>
        /// Returns the first match by runtime type, so the order of checks decides the tile when a
        /// model implements several interfaces. For example, an alarm component model that also
        /// implements IComponentModel gets the alarm tile. Anything unmatched, including a null
        /// instance, yields null.
        /// </summary>
        public IStructureItem CreateViewModel(IServiceObject instance)
        {
            if (instance is ILocationModel locationModel)
            {
                return this.Create(locationModel);
            }

            if (instance is IPhysicalDeviceModel deviceModel)
            {
                return this.deviceViewModelCreator.Create(deviceModel);
            }

            if (instance is IFunctionModel functionModel)
            {
                return this.functionViewModelCreator.Create(functionModel);
            }

            if (instance is IAlarmComponentModel alarmComponentModel)
            {
                return this.alarmComponentTileViewModelCreator.Create(alarmComponentModel);
            }

            if (instance is IComponentModel componentModel)
            {
                return this.componentTileViewModelCreator.Create(componentModel);
            }

            if (instance is ISubComponentModel subComponentModel)
            {
                return this.subComponentTileViewModelCreator.Create(subComponentModel);
            }

            // Channels and channel references are recognised only while this toggle is on; with it
            // off they fall through to null. The toggle is read again on every call.
            if (FeatureToggle.Instance["ShowChannelsAndChannelRefsInBuildingStructure"])
            {
                if (instance is IChannelModel channelModel)
                {
                    return this.channelTileViewModelCreator.Create(channelModel);
                }

                if (instance is IChannelRefModel channelRefModel)
                {
                    return this.channelRefTileViewModelCreator.Create(channelRefModel);
                }
            }

            return null;
        }

        /// <summary>
        /// Hands a CollectionObserver the models, the target collection and the creator, then fills
        /// the target from the current models. A null models collection is skipped entirely and
        /// leaves no observer. A null visibility predicate shows every model. Passing a creator
        /// typed for a narrower view model relies on IViewModelCreator being covariant in its
        /// output type.
        /// </summary>
        private void Observe<T>(IObservableCollection<T> models, Contracts.ViewModelCollection<IServiceObject, IViewModel> viewModels,
            IViewModelCreator<T, IViewModel> creator, Predicate<T> visibility = null) where T : class, IServiceObject
        {
            if (models != null)
            {
                viewModels.SetObserver(new Contracts.CollectionObserver<T, IViewModel>(models, viewModels, creator));
                // The visibility filter applies only to this initial fill; the observer is given
                // no predicate.
                models.Where(m => visibility?.Invoke(m) ?? true).Foreach(m => viewModels.Add(creator.Create(m)));
            }
        }

        /// <summary>
        /// Puts everything into one collection: sub-locations first, then associated entities in
        /// the order VisibleBuildingItemsCollection.AssociatedTypes lists them. Channels have no
        /// case here, whatever the feature toggle says.
        /// </summary>
        private IViewModelCollection<IViewModel> CreateChildCollection(ILocationModel instance, IObservableCollection<ILocationModel> children)
        {
            var viewModels = new Contracts.ViewModelCollection<IServiceObject, IViewModel>();
            // Sub-locations go back through Create, so each one gets its own Lazy children in
            // turn.
            this.Observe(children, viewModels, new ViewModelCreator<ILocationModel, IViewModel>(this.Create));

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Every listed type needs a case below. An unhandled one throws when the
                // location's Lazy is first read, not when its view model is created.
                foreach (var qualifiedName in VisibleBuildingItemsCollection.AssociatedTypes)
                {
                    switch (qualifiedName)
                    {
                        case QN.Device:
                            this.Observe(repository.GetAssociatedEntities<IPhysicalDeviceModel>(instance, QN.Device), viewModels, this.deviceViewModelCreator);
                            break;
                        case QN.Function:
                            this.Observe(repository.GetAssociatedEntities<IFunctionModel>(instance, QN.Function), viewModels, this.functionViewModelCreator);
                            break;
                        case QN.AlarmComponent:
                            this.Observe(repository.GetAssociatedEntities<IAlarmComponentModel>(instance, QN.AlarmComponent), viewModels, this.alarmComponentTileViewModelCreator);
                            break;
                        case QN.GenericComponent:
                            this.Observe(repository.GetAssociatedEntities<IComponentModel>(instance, QN.GenericComponent), viewModels, this.componentTileViewModelCreator);
                            break;
                        case QN.GenericSubComponent:
                            this.Observe(repository.GetAssociatedEntities<ISubComponentModel>(instance, QN.GenericSubComponent), viewModels, this.subComponentTileViewModelCreator);
                            break;
                        default:
                            throw new NotImplementedException("There is a new child item type, but no implementation in BuildingFactory yet.");
                    }
                }
            }

            return viewModels;
        }
    }
}

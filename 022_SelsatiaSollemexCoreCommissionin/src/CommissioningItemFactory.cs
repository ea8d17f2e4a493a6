/*
 * Creates the commissioning objects for a physical device. CreateRunner asks the feature service
 * whether the device supports project-less download, then wraps either the no-download or the
 * download operation in a runner through an injected delegate. CreateConfigurableCommissioningItem
 * first looks up a configurable channel and returns null when there is none. Otherwise it reads
 * the device's commissioning state from the current project and builds a synced observable
 * collection of configurable components from the components of the device's first sub device. It
 * then passes the device, channel and collection to a second delegate, which builds the item.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Commissioning.Models;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types;

    using Sollemex.ConfigurationServiceClient.Contracts;

    internal class CommissioningItemFactory : ICommissioningItemFactory
    {
        private readonly IConfigurableChannelProvider configurableChannelProvider;

        private readonly IDevicesCollectionProvider deviceCollectionProvider;

        private readonly IComponentService componentService;

        /// <summary>
        /// Builds one configurable component from a component model and the device's commissioning
        /// state, which can be null when the project has no matching state.
        /// </summary>
        private readonly Func<IComponentModel, IDeviceCommissioningState, IConfigurableCommissioningComponent>
            createConfigurableCommissioningComponent;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly ICurrentProjectProvider projectProvider;

        private readonly Func<ICommissioningOperation, ICommissioningOperationRunner> createDeviceCommissioningOperation;

        private readonly IDownloadCommissioningOperation downloadCommissioningOperation;

        private readonly INoDownloadCommissioningOperation noDownloadCommissioningOperation;

        private readonly IFeatureService featureService;

        /// <summary>
        /// Assembles the final configurable item from the device, its configurable channel and the
        /// component collection built for it.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IChannelSimpleModel, IObservableCollection<IConfigurableCommissioningComponent>, IConfigurableCommissioningOperation>
            createConfigurableCommissioningItem;

        public CommissioningItemFactory(
            IDevicesCollectionProvider devicesCollectionProvider,
            IConfigurableChannelProvider configurableChannelProvider,
            IComponentService componentService,
            Func<IComponentModel, IDeviceCommissioningState, IConfigurableCommissioningComponent> createConfigurableCommissioningComponent,
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider projectProvider,
            Func<ICommissioningOperation, ICommissioningOperationRunner> createDeviceCommissioningOperation,
            IDownloadCommissioningOperation downloadCommissioningOperation,
            INoDownloadCommissioningOperation noDownloadCommissioningOperation,
            IFeatureService featureService,
            Func<IPhysicalDeviceModel, IChannelSimpleModel, IObservableCollection<IConfigurableCommissioningComponent>, IConfigurableCommissioningOperation>
                createConfigurableCommissioningItem)
        {
            this.configurableChannelProvider = configurableChannelProvider;
            this.componentService = componentService;
            this.createConfigurableCommissioningComponent = createConfigurableCommissioningComponent;
            this.repositoryFactory = repositoryFactory;
            this.projectProvider = projectProvider;
            this.createDeviceCommissioningOperation = createDeviceCommissioningOperation;
            this.downloadCommissioningOperation = downloadCommissioningOperation;
            this.noDownloadCommissioningOperation = noDownloadCommissioningOperation;
            this.featureService = featureService;
            this.createConfigurableCommissioningItem = createConfigurableCommissioningItem;
            this.deviceCollectionProvider = devicesCollectionProvider;
        }

        /// <summary>
        /// Every call hands the same injected operation instance to the runner delegate, so runners
        /// differ only by which of the two operations they wrap.
        /// </summary>
        public async Task<ICommissioningOperationRunner> CreateRunner(
            IPhysicalDeviceModel physicalDeviceModel)
        {
            // A true result from the feature check selects the no-download operation. A false
            // result falls back to the download operation.
            return await this.NoProjectDownloadRequired(physicalDeviceModel).ConfigureAwait(false) ?
                       this.createDeviceCommissioningOperation(this.noDownloadCommissioningOperation) :
                       this.createDeviceCommissioningOperation(this.downloadCommissioningOperation);
        }

        public IConfigurableCommissioningOperation CreateConfigurableCommissioningItem(
            IPhysicalDeviceModel physicalDeviceModel)
        {
            // A null channel means the device has nothing to configure, so callers must handle a
            // null return.
            var configureChannel = this.configurableChannelProvider.GetChannel(physicalDeviceModel);

            return configureChannel != null
                       ? this.CreateConfigurableCommissioningItem(physicalDeviceModel, configureChannel)
                       : null;
        }

        internal IObservableCollection<IConfigurableCommissioningComponent>
            CreateObservableConfigurableCommissioningComponentCollection(
                IPhysicalDeviceModel deviceModel)
        {
            // A new repository is opened for each collection and disposed when this method
            // returns. The component lambda below keeps the state object found here.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The null-conditional leaves the state null both when the project has no state
                // collection and when no entry matches. That null is then passed on to every
                // component.
                var deviceCommissioningStates =
                    repository.GetChildCollection<IDeviceCommissioningState>(this.projectProvider.GetCurrentOpenedProject(),
                                                                             QualifiedName.DeviceCommissioningStates);

                // Entries are matched by comparing DeviceId with the inner Id of the device's Id.
                // If several entries match, the first one wins.
                var deviceCommissioningState =
                    deviceCommissioningStates?.FirstOrDefault(s => s.DeviceId.Equals(deviceModel.Id.Id));

                // The third lambda turns each component model from the source collection into a
                // configurable component, sharing the single state found above.
                return new SelsatiaSyncedObservableCollection<IComponentModel, IConfigurableCommissioningComponent>(comp => comp.Details, 
                                                                                                                componentModel => componentModel, 
                                                                                                                arg => this.ConfigurableCommissioningComponent(arg, deviceCommissioningState),
                                                                                                                this.GetAllComponents(deviceModel),
                                                                                                                true);
            }
        }

        /// <summary>
        /// Returns true when the device supports project-less download, so no project download is
        /// needed.
        /// </summary>
        private Task<bool> NoProjectDownloadRequired(
            IPhysicalDeviceModel physicalDeviceModel)
        {
            return this.featureService.IsFeatureAvailable(physicalDeviceModel, FeatureEnum.ProjectLessDownloadSupported);
        }

        private IObservableCollection<IComponentModel> GetAllComponents(
            IPhysicalDeviceModel deviceModel)
        {
            // Only the first sub device is used. A device without sub devices passes null to
            // GetComponents.
            return
                this.componentService.GetComponents(
                    this.deviceCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceModel).FirstOrDefault());
        }

        private IConfigurableCommissioningComponent ConfigurableCommissioningComponent(
            IComponentModel componentModel,
            IDeviceCommissioningState deviceCommissioningState)
        {
            return this.createConfigurableCommissioningComponent(componentModel, deviceCommissioningState);
        }

        /// <summary>
        /// This private overload runs only after the public one has found a non-null channel.
        /// </summary>
        private IConfigurableCommissioningOperation
            CreateConfigurableCommissioningItem(
                IPhysicalDeviceModel physicalDeviceModel,
                IChannelSimpleModel configureChannel)
        {
            // The component collection is built before the item delegate runs, so each call
            // creates a fresh collection and a fresh repository read.
            var components = this.CreateObservableConfigurableCommissioningComponentCollection(physicalDeviceModel);
            return this.createConfigurableCommissioningItem(physicalDeviceModel, configureChannel, components);
        }
    }
}

/*
 * Builds the commissioning list lazily. On first access it creates a view model collection from
 * all paired devices and attaches to each view model the process the commissioning service returns
 * for its device. The collection is cached until a ClosingProjectEvent clears it, so the next
 * access after a project closes builds a fresh list from the devices paired at that time.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Extensions;
    using Prism.Events;

    /// <inheritdoc cref="ICommissioningItemViewModelProvider" />
    public class CommissioningItemViewModelProvider : ICommissioningItemViewModelProvider
    {
        private readonly IViewModelCollectionFactory<IPhysicalDeviceModel, ICommissioningItemViewModel> viewModelCollectionFactory;

        private readonly IDevicesCollectionProvider alldevicesCollectionProvider;

        private readonly ICommissioningService commissioningService;

        /// <summary>
        /// Null until CommissiongList is first read, and null again after a project is closed.
        /// </summary>
        private IViewModelCollection<ICommissioningItemViewModel> commissioningItemViewModels;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="CommissioningItemViewModelProvider" /> Klasse.
        /// </summary>
        /// <param name="viewModelCollectionFactory">Die View Model Vollektions Fabrik.</param>
        /// <param name="commissioningService">The commissioning service.</param>
        /// <param name="alldevicesCollectionProvider">The alldevices collection provider.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public CommissioningItemViewModelProvider(
            IViewModelCollectionFactory<IPhysicalDeviceModel, ICommissioningItemViewModel> viewModelCollectionFactory,
            ICommissioningService commissioningService,
            IDevicesCollectionProvider alldevicesCollectionProvider,
            IEventAggregator eventAggregator)
        {
            this.alldevicesCollectionProvider = alldevicesCollectionProvider;
            this.viewModelCollectionFactory = viewModelCollectionFactory;
            this.commissioningService = commissioningService;

            // Only the cached reference is dropped; view models already handed out keep their
            // processes and observers.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(_ => { this.commissioningItemViewModels = null; });
        }

        /// <inheritdoc />
        public IViewModelCollection<ICommissioningItemViewModel> CommissiongList
        {
            get
            {
                if (this.commissioningItemViewModels == null)
                {
                    // The collection is built from the paired devices at this moment; devices
                    // paired later appear only after the cache is cleared.
                    this.commissioningItemViewModels = this.viewModelCollectionFactory.Create(
                        this.alldevicesCollectionProvider.GetAllPairedDevices());

                    this.commissioningItemViewModels.ForEach(vm =>
                        {
                            // Reattaches whatever process the service holds for the device, so a
                            // rebuilt list shows downloads still under way; a null process goes
                            // through the setter's clearing branch.
                            vm.Process = this.commissioningService.GetProcess(vm.Model);
                        });
                }    

                return this.commissioningItemViewModels;
            }
        }
    }
}

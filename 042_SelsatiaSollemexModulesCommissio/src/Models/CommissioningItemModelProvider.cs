/*
 * Gathers the open project's commissioning items from the project parts of the injected services
 * and resolves an item's device against the list of all devices. The combined collection is built
 * lazily on first access while a project is open. It is filled from a repository's child
 * collections, with one synchronizer per part. Closing a project drops the collection, so the next
 * access rebuilds it. Lookups go through CommissioningItems, so they need an open project.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  using System.Collections.Generic;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Modules.Commissioning.Contracts;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;
  using Prism.Events;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

  public class CommissioningItemModelProvider : ICommissioningItemModelProvider
  {
    /// <summary>
    /// Keeps a reference to each synchronizer created, one per project part on every rebuild.
    /// </summary>
    private readonly IList<CollectionSynchronizer<ICommissioningItemModel>> collectionObserver = new List<CollectionSynchronizer<ICommissioningItemModel>>();

    private readonly IEnumerable<IProjectPartService> projectPartServices;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;
    private readonly ICurrentProjectProvider projectProvider;
    private readonly IEventAggregator eventAggregator;

    private SelsatiaObservableCollection<ICommissioningItemModel> commissioningItemModels;

    public CommissioningItemModelProvider(IEnumerable<IProjectPartService> projectPartServices, IRepositoryFactory repositoryFactory, IAllDevicesCollectionProvider allDevicesCollectionProvider, ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator)
    {
      this.projectPartServices = projectPartServices;
      this.repositoryFactory = repositoryFactory;
      this.allDevicesCollectionProvider = allDevicesCollectionProvider;
      this.projectProvider = projectProvider;
      this.eventAggregator = eventAggregator;
    }

    public IObservableCollection<ICommissioningItemModel> CommissioningItems
    {
      get
      {
        // With no open project and no cached collection, the getter returns null.
        if (this.commissioningItemModels == null && this.projectProvider.IsProjectOpen())
        {
          this.commissioningItemModels = new SelsatiaObservableCollection<ICommissioningItemModel>();
          // A new subscription is added on each rebuild.
          this.eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(_ => this.commissioningItemModels = null);
          using (var repository = this.repositoryFactory.CreateRepository())
          {
            // Services whose ProjectPart is null are skipped. The repository is disposed after
            // every part's children are read.
            foreach (var service in this.projectPartServices.Select(s => s.ProjectPart).Where(p => p != null))
            {
              var childCollection = repository.GetChildCollection<ICommissioningItemModel>(service);
              childCollection.Foreach(this.commissioningItemModels.Add);
              this.collectionObserver.Add(new CollectionSynchronizer<ICommissioningItemModel>(childCollection, this.commissioningItemModels, new WeakCollectionChangeEventManagerProvider()));
            }
          }         
        }

        return this.commissioningItemModels;
      }
    }


    public ICommissioningItemModel GetByDeviceId(string deviceId)
    {
      // Returns null when no item has the id and throws when two or more items share it.
      return this.CommissioningItems.SingleOrDefault(item => item.Device.DeviceId == deviceId);
    }

    public IDeviceModel GetAssociatedPhysicalDevice(ICommissioningItemModel model)
    {
      var allDevices = this.allDevicesCollectionProvider.GetAllDevices();
      // Both sides are cast to IServiceObject and compared by the inner Id, so a device model that
      // doesn't implement it throws InvalidCastException.
      var device = allDevices.SingleOrDefault(dm => ((IServiceObject)dm).Id.Id == ((IServiceObject)model.Device).Id.Id);
      // Falls back to the item's own device when nothing matches.
      return device ?? model.Device;
    }
  }
}

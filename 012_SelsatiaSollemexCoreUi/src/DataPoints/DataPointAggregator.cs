/*
 * Counts a device's data points across its channel providers and exposes the count, the sub-device
 * limit and a formatted summary for binding. The constructor drops flat-list producers from the
 * providers, reads the first sub-device child from a short-lived repository, and only then runs
 * Initialze. Initialze captures each provider's collection, takes a first count, and registers
 * observers. Collection changes trigger a recount, while changes to the device name or the
 * sub-device constraints re-raise change notifications for the summary. All observers are
 * registered on this instance's weak listener collection, which Dispose releases.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints {
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;
  using Contracts.DataPoints;
  using Contracts.Device;
  using Interfaces;

  using Sollemex.ConfigurationServiceClient.Contracts;

  using Universal.Helper;
  using Universal.Mvvm;

  public class DataPointAggregator : NotifyBindableBase, IDataPointAggregator {

    private readonly IEnumerable<IChannelProvider> channelProviderCollection;
    private readonly IPhysicalDeviceModel deviceModel;
    /// <summary>
    /// Formats the summary from device name, current count and maximum; when null,
    /// DataPointInformation returns a fixed text.
    /// </summary>
    private readonly Func<string, int, int, string> stringRepresentation;
    private readonly ISubDeviceModel subDeviceModel;
    private readonly IRepositoryFactory repositoryFactory;
    private int currentAmountOfDataPoints;
    private IEnumerable<IEnumerable<IDataPointModel>> dataPointCollection;

    public DataPointAggregator(IEnumerable<IChannelProvider> channelProviderCollection, IPhysicalDeviceModel deviceModel,IRepositoryFactory repositoryFactory, Func<string, int, int, string> stringRepresentation = null) {
      this.deviceModel = deviceModel;
      this.stringRepresentation = stringRepresentation;
      this.repositoryFactory = repositoryFactory;

      this.channelProviderCollection = GetDynamicDataPointProviders(channelProviderCollection);

      using (var repository = this.repositoryFactory.CreateRepository()) {
        // Only the first child is used; when none exists the field stays null and MaxDataPoints
        // falls back to 0.
        subDeviceModel = repository.GetChildCollection<ISubDeviceModel>(deviceModel).FirstOrDefault();
      }

      Initialze();
    }

    public int CurrentAmountOfDataPoints {
      get => currentAmountOfDataPoints;
      // The summary depends on this count, so its change is raised here together with the count's
      // own.
      private set {
        SetProperty(ref currentAmountOfDataPoints, value);
        OnPropertyChanged(() => DataPointInformation);
      }
    }

    public string DataPointInformation {
      get {
        if (stringRepresentation == null) {
          return "no string representation given";
        }
        return stringRepresentation(Device.EntityName, CurrentAmountOfDataPoints, MaxDataPoints);
      }
    }

    /// <summary>
    /// With no sub-device the limit is 0, so any existing data point makes the remaining count
    /// negative.
    /// </summary>
    public int MaxDataPoints => subDeviceModel?.MaximumAllowedDataPoints ?? 0;

    public bool MaximumAllowedAmountOfDataPointsReached => CurrentAmountOfDataPoints >= MaxDataPoints;

    internal IPhysicalDeviceModel Device => deviceModel;

    /// <summary>
    /// Example: maximum 100 and current 90 leave 10 remaining, so a count of 10 passes and 11
    /// fails.
    /// </summary>
    public bool CanAddAmountOfDataPoints(int count) {
      return count <= GetRemainingDataPointCount();
    }

    /// <summary>
    /// Releases the observers that were registered with Register(this) before the base cleanup
    /// runs.
    /// </summary>
    public override void Dispose() {
      WeakEventListenerCollection.Dispose();
      base.Dispose();
    }

    public int GetRemainingDataPointCount() {
      return MaxDataPoints - CurrentAmountOfDataPoints;
    }

    private void AddDataPointCollectionsFromChannels() {
      // ToList fixes the set of collections once; later recounts enumerate these same stored
      // collections.
      dataPointCollection = channelProviderCollection.Select(cp => cp.GetDataPointCollection<IDataPointModel>(deviceModel)).ToList();
    }

    private IEnumerable<IChannelProvider> GetDynamicDataPointProviders(IEnumerable<IChannelProvider> channelProviderCollection) {
      return channelProviderCollection.Where(channelProvider => !(channelProvider is ViewModels.DeviceDataPoints.DeviceDataPointFlatListViewModelProducer));
    }

    /// <summary>
    /// The collections must be captured before the first count, because
    /// SetCurrentAmountOfDataPoints reads dataPointCollection.
    /// </summary>
    private void Initialze() {
      AddDataPointCollectionsFromChannels();
      SetCurrentAmountOfDataPoints();
      ObserveDataPointCollections();
      ObserveDeviceName();
      ObserveCapabilities();
    }

    private void ObserveCapabilities() {
      if (subDeviceModel != null) {
        PropertyObserverFactory.CreateStatic(subDeviceModel, () => subDeviceModel.DeviceConstraints, _ => {
          OnPropertyChanged(() => DataPointInformation);
          OnPropertyChanged(() => MaxDataPoints);
        }).Register(this);
      }
    }

    private void ObserveDataPointCollections() {
      Action<NotifyCollectionChangedEventArgs> onCollectionChanged = args => SetCurrentAmountOfDataPoints();
      // Only collections that implement INotifyCollectionChanged are observed; changes to other
      // collections do not trigger a recount.
      foreach (var channelProvider in channelProviderCollection) {
        var collection = channelProvider.GetDataPointCollection<IDataPointModel>(deviceModel) as INotifyCollectionChanged;
        if (collection != null)
          new Universal.Collections.CollectionObserverFactory().Observe(collection).OnChangeDo(onCollectionChanged).Register(this);
      }
    }

    private void ObserveDeviceName() {
      PropertyObserverFactory.CreateStatic(deviceModel, () => deviceModel.EntityName, _ => OnPropertyChanged(() => DataPointInformation)).Register(this);
    }

    private void SetCurrentAmountOfDataPoints() {
      // Aggregate has no seed, so it throws when no provider is left after filtering. Example:
      // collections of 3, 0 and 5 points give 8.
      CurrentAmountOfDataPoints = dataPointCollection.Select(collection => collection.Count()).Aggregate((count1, count2) => count1 + count2);
    }
  }
}

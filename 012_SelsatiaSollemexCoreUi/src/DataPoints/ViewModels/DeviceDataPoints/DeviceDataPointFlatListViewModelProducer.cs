/*
 * Builds one flat, observable list of device data point view models for a physical device by
 * walking its repository tree: sub-devices, their channels, alarm and generic components, the
 * components' sub-components and their channels. Each level hands its channels to a shared routine
 * that turns channel data points into view models and labels each with a parent name and a
 * localized channel name. The same walk is attached to the collections as observers, so channels,
 * components or sub-components added later produce new view models and removed ones take theirs
 * out of the list. Property observers on channel, component and sub-component names rewrite the
 * display or parent names in place; the component and sub-component observers also publish a
 * refresh event. Every observer is registered with this producer as host.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using ConfigurationServiceClient.Contracts;
  using Contracts;
  using Contracts.Components;
  using Contracts.DataPoints;
  using Contracts.Device;
  using Contracts.Projects;
  using Sollemex.Modules.KNXDataPoint.Contracts;
  using log4net;
  using Modules.DoorCommunication.Contracts;
  using Modules.SyriTro.Contracts;
  using Prism.Events;
  using Universal;
  using Universal.Collections;
  using Universal.Extensions;
  using Universal.Helper;
  using Universal.Infrastructure;
  using Universal.Interfaces.Helper;
  using Universal.Logging;
  using Universal.Types;
  using Selsatia.Sollemex.Core.Ui.ViewModels;
  using Selsatia.Sollemex.Core.Ui.ViewModels.Events;

  /// <summary>
  /// the device data point flat list view model producer.
  /// </summary>
  public class DeviceDataPointFlatListViewModelProducer : IDeviceDataPointFlatListViewModelProducer, IChannelProvider, IWeakEventListenerHost
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDataPointFlatListViewModelProducer));
    /// <summary>
    /// Two creation paths: the single-argument factory builds a view model from the data point
    /// alone, while the known-parent factory receives parent IDs, display channel name, physical
    /// device, channel and KNX settings that an earlier view model of the same channel already
    /// produced.
    /// </summary>
    private readonly Func<IDeviceDataPointModel, IDeviceDataPointViewModel> createDeviceDataPointViewModel;
    private readonly Func<IKnxDataPointModel, IKnxDataPointViewModel> createKnxDataPointViewModel;
    private readonly Func<IDeviceDataPointModel, IEnumerable<IIdObject>, string, IPhysicalDeviceModel, IChannelModel, IKnxSystemSettingsModel, IDeviceDataPointViewModel> createDeviceDataPointViewModelWithKnownParent;
    private readonly IPropertyObserverFactory propertyObserverFactor;
    private readonly IEventAggregator eventAggregator;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IEntityLocalizerFactory entityLocalizerFactory;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceDataPointFlatListViewModelProducer"/> class.
    /// </summary>
    /// <param name="repositoryFactory">the repository factory to get data points from.</param>
    /// <param name="createDeviceDataPointViewModelWithKnownParent">the view model creation action with known parent structure.</param>
    /// <param name="createDeviceDataPointViewModel">the view model creation action without known parent structure.</param>
    /// <param name="propertyObserverFactor">the property observer factory.</param>
    /// <param name="eventAggregator">the event aggregator.</param>
    /// <param name="entityLocalizerFactory">the factory to create localized strings for the view.</param>
    /// <param name="createKnxDataPointViewModel">the factory to create Knx data point view models.</param>
    public DeviceDataPointFlatListViewModelProducer(
      IRepositoryFactory repositoryFactory,
      Func<IDeviceDataPointModel, IEnumerable<IIdObject>, string, IPhysicalDeviceModel, IChannelModel, IKnxSystemSettingsModel, IDeviceDataPointViewModel> createDeviceDataPointViewModelWithKnownParent,
      Func<IDeviceDataPointModel, IDeviceDataPointViewModel> createDeviceDataPointViewModel,
      IPropertyObserverFactory propertyObserverFactor,
      IEventAggregator eventAggregator,
      IEntityLocalizerFactory entityLocalizerFactory,
      Func<IKnxDataPointModel, IKnxDataPointViewModel> createKnxDataPointViewModel)
    {
      this.repositoryFactory = repositoryFactory;
      this.createDeviceDataPointViewModel = createDeviceDataPointViewModel;
      this.createDeviceDataPointViewModelWithKnownParent = createDeviceDataPointViewModelWithKnownParent;
      this.propertyObserverFactor = propertyObserverFactor;
      this.eventAggregator = eventAggregator;
      // The host collection handed to every Register(this) call in this class, so all name and
      // collection observers created here are registered against this producer.
      this.WeakEventListenerCollection = new WeakEventListenerCollection();
      this.entityLocalizerFactory = entityLocalizerFactory;
      this.createKnxDataPointViewModel = createKnxDataPointViewModel;
    }

    /// <inheritdoc/>
    public WeakEventListenerCollection WeakEventListenerCollection { get; }

    /// <inheritdoc/>
    public QualifiedName DataPointCollectionName => QualifiedName.DeviceDataPoints;
    
    /// <summary>
    /// Joins a sub-component name and its component name, e.g. "Relay" and "Actuator" give "Relay
    /// (Actuator)". A null component name becomes empty under string concatenation, giving "Relay
    /// ()".
    /// </summary>
    internal static string BracketWrapTogetherName(string subComponentName, string componentName)
    {
      return subComponentName + " (" + componentName + ")";
    }

    /// <inheritdoc/>
    public SelsatiaObservableCollection<IDeviceDataPointViewModel> Create(IPhysicalDeviceModel deviceModel)
    {
      // Filled in place by the traversal below and then kept up to date by the observers
      // registered during it.
      var resultCollection = new SelsatiaObservableCollection<IDeviceDataPointViewModel>();

      using (var repository = this.repositoryFactory.CreateRepository())
      {
        var subDevices = repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices);
        // The repository is passed down and also captured by the collection observers registered
        // during this call.
        this.AddDataPointsFromSubDevices(subDevices, repository, resultCollection);
      }

      return resultCollection;
    }

    /// <inheritdoc/>
    public IEnumerable<IDataPointModel> GetAggregatedDataPointCollectionForAllChannels(IPhysicalDeviceModel physicalDevice = null)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        // ToArray materializes the query before the using block disposes the repository; the
        // physical device argument is not used in the query.
        return repository.GetAllServiceObjects().OfType<IDataPointModel>().ToArray();
      }
    }

    /// <inheritdoc/>
    public IChannelModel GetChannel(IPhysicalDeviceModel deviceModel)
    {
      // Passes a null repository so the overload below creates its own through the factory.
      return this.GetChannel(deviceModel, null);
    }

    /// <inheritdoc/>
    public IChannelModel GetChannel(IPhysicalDeviceModel deviceModel, IRepository repository)
    {
      return this.GetChannelCollection(deviceModel, repository).FirstOrDefault();
    }

    /// <inheritdoc/>
    public IEnumerable<IChannelModel> GetChannelCollection(IPhysicalDeviceModel deviceModel, IRepository givenRepository = null)
    {
      using (var repository = this.repositoryFactory.CreateRepository(givenRepository))
      {
        // Only the first sub-device of the device is consulted, so channels of any further
        // sub-devices are not part of the result.
        var subDevice = repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices).FirstOrDefault();
        var channelCollection = repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels);

        return channelCollection;
      }
    }

    /// <inheritdoc/>
    public IEnumerable<TDataPoint> GetDataPointCollection<TDataPoint>(IPhysicalDeviceModel physicalDevice)
      where TDataPoint : class
    {
      var result = new List<TDataPoint>();

      return result;
    }
    #region Channels
    /// <summary>
    /// Each sub-device contributes three sources in order: its own channels, labelled with the
    /// sub-device name, then its alarm components and then its generic components. Every source is
    /// both read now and observed for later changes.
    /// </summary>
    private void AddDataPointsFromSubDevices(IEnumerable<ISubDeviceModel> subDevices, IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels)
    {
      foreach (var subDevice in subDevices)
      {
        var channelCollection = repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels);
        var parentName = subDevice.EntityName;
        this.AddDataPointsFromChannels(channelCollection, repository, viewModels, parentName);
        this.ObserveChannelCollection(repository, viewModels, channelCollection);

        var componentCollection = repository.GetChildCollection<IAlarmComponentModel>(subDevice, QualifiedName.Components);
        this.AddDataPointsFromComponents(repository, viewModels, componentCollection);
        this.ObserveComponentCollection(repository, viewModels, componentCollection);

        var componentCollection2 = repository.GetChildCollection<IComponentModel>(subDevice, QualifiedName.GenericComponents);
        this.AddDataPointsFromComponents(repository, viewModels, componentCollection2);
        this.ObserveComponentCollection(repository, viewModels, componentCollection2);
      }
    }
    #endregion Channels

    #region Components
    private void AddDataPointsFromComponents(IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IEnumerable<IServiceObject> componentCollection, bool observeParent = true)
    {
      // A null component collection is treated as empty, and the array copy means the loop does
      // not enumerate the source collection directly.
      var componentModels = componentCollection?.ToArray() ?? new IServiceObject[0];
      foreach (var componentModel in componentModels)
      {
        var channelCollection = repository.GetChildCollection<IChannelModel>(componentModel, QualifiedName.Channels);
        var componentModelNamedEntity = componentModel as INamedEntity;
        // The callers in this class never pass the flag, so the component name observer is always
        // registered on these paths.
        if (observeParent)
        {
          this.ObserveEntityNameOfParent(componentModelNamedEntity, viewModels, channelCollection);
        }

        // Channels directly under a component are labelled with the component's own name, or null
        // when the component is not a named entity.
        this.AddDataPointsFromChannels(channelCollection, repository, viewModels, componentModelNamedEntity?.EntityName);
        this.ObserveChannelCollection(repository, viewModels, channelCollection);

        // Sub-components are read from the generic sub-component collection and labelled with a
        // bracketed name combining sub-component and component.
        var subComponentCollection = repository.GetChildCollection<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents);
        this.AddDataPointsFromSubComponents(repository, viewModels, componentModelNamedEntity, subComponentCollection);
        this.ObserveSubComponentCollection(repository, viewModels, subComponentCollection);
      }
    }
    private void AddDataPointsFromSubComponents(IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, INamedEntity parentEntity, IEnumerable<IServiceObject> subComponentCollection)
    {
      // A null sub-component collection adds nothing and registers no observers.
      if (subComponentCollection == null)
      {
        return;
      }

      // Items that are not sub-component models are skipped silently, which matters when the add
      // handler passes arbitrary service objects here.
      var subComponentModels = subComponentCollection.OfType<ISubComponentModel>();
      foreach (var subComponentModel in subComponentModels)
      {
        var channelCollection = repository.GetChildCollection<IChannelModel>(subComponentModel, QualifiedName.Channels);

        var parentName = BracketWrapTogetherName(subComponentModel.EntityName, parentEntity?.EntityName);
        // View models are gathered per sub-component and added to the shared list in one batch at
        // the end, after all of its channels are processed.
        IList<IDeviceDataPointViewModel> deviceDataPointViewModels = new List<IDeviceDataPointViewModel>();

        foreach (var subComponentChannel in channelCollection)
        {
          IIdObject[] parentIDs = null;
          string displayChannelName = null;
          IPhysicalDeviceModel physicalDevice = null;
          IKnxSystemSettingsModel knxSystemSettingsModel = null;
          // Keeps the display channel name of this channel's view models in step with later
          // renames of the channel.
          PropertyObserverFactory.CreateStatic(subComponentChannel, () => subComponentChannel.EntityName, channel => this.OnChannelNameChanged(viewModels, channel)).Register(this);
          // The localizer reports its result through the callback, which stores it in the
          // per-channel local read below.
          this.entityLocalizerFactory.CreateAndCheckOrigin(
            subComponentChannel,
            result => { displayChannelName = result; },
            this);
          var subComponentDataPoints = repository.GetChildCollection<IDeviceDataPointModel>(subComponentChannel, this.DataPointCollectionName)?.ToArray()
                                       ?? new IDeviceDataPointModel[0];
          foreach (var subComponentDataPointModel in subComponentDataPoints)
          {
            IDeviceDataPointViewModel deviceDataPointViewModel;

            // Only the first data point of each channel goes through the full factory. Its
            // parent IDs, physical device, display channel name and system settings are cached,
            // and every later point reuses them through the known-parent factory. The cache is
            // declared per channel, so it only carries across points of the same channel.
            if (parentIDs == null)
            {
              deviceDataPointViewModel = this.createDeviceDataPointViewModel(subComponentDataPointModel);
              deviceDataPointViewModel.DisplayChannelName = displayChannelName;
              deviceDataPointViewModel.ParentName = parentName;
              parentIDs = deviceDataPointViewModel.ParentIDs.ToArray();
              physicalDevice = deviceDataPointViewModel.PhysicalDeviceModel;
              displayChannelName = deviceDataPointViewModel.DisplayChannelName;
              knxSystemSettingsModel = deviceDataPointViewModel.SystemSettings;
              deviceDataPointViewModels.Add(deviceDataPointViewModel);
            }
            else
            {
              // The channel passed here is the sub-component channel currently being iterated,
              // matching the cached values taken from the first view model of that same channel.
              deviceDataPointViewModel = this.createDeviceDataPointViewModelWithKnownParent(subComponentDataPointModel, parentIDs, displayChannelName, physicalDevice, subComponentChannel, knxSystemSettingsModel);

              deviceDataPointViewModel.ParentName = parentName;
              deviceDataPointViewModels.Add(deviceDataPointViewModel);
            }

            // Two observers per data point, one on the component and one on the sub-component
            // name. Either rename rebuilds the bracketed name from the current values of both,
            // e.g. renaming "Actuator" to "Dimmer" turns "Relay (Actuator)" into "Relay (Dimmer)",
            // and publishes a refresh event.
            PropertyObserverFactory.CreateStatic(parentEntity as INotifyPropertyChanged, nameof(INamedEntity.EntityName), changedComponent => { this.UpdateParentName(BracketWrapTogetherName(subComponentModel.EntityName, parentEntity?.EntityName), changedComponent, deviceDataPointViewModel); }).Register(this);
            PropertyObserverFactory.CreateStatic(subComponentModel, nameof(INamedEntity.EntityName), changedComponent => { this.UpdateParentName(BracketWrapTogetherName(subComponentModel.EntityName, parentEntity?.EntityName), changedComponent, deviceDataPointViewModel); }).Register(this);
          }
        }

        // Added only after every channel of this sub-component is processed; a null target list
        // skips the add.
        viewModels?.AddRange(deviceDataPointViewModels);
        this.ObserveChannelCollection(repository, viewModels, channelCollection);
      }
    }
    /// <summary>
    /// Renaming a component resets ParentName to the plain new component name for view models whose
    /// ParentChannel belongs to that component's channel collection.
    /// </summary>
    private void ObserveEntityNameOfParent(INamedEntity parentEntity, IObservableCollection<IDeviceDataPointViewModel> viewModels, IEnumerable<IServiceObject> componentChannelCollection)
    {
      this.propertyObserverFactor.Create(parentEntity as INotifyPropertyChanged, nameof(INamedEntity.EntityName), changedComponent =>
      {
        var newParentName = (changedComponent as INamedEntity)?.EntityName;
        // The filter runs when the rename fires, so it sees the view models present in the list at
        // that moment.
        this.UpdateParentName(newParentName, changedComponent, viewModels.Where(deviceDataPoint => componentChannelCollection.Contains(deviceDataPoint.ParentChannel)).ToArray());
      }).Register(this);
    }
    /// <summary>
    /// Sets the same name on every given view model and then publishes a refresh event whose
    /// payload is the changed parent; the event is skipped when the aggregator returns none.
    /// </summary>
    private void UpdateParentName(string newParentName, INotifyPropertyChanged parent, params IDeviceDataPointViewModel[] dataPointViewModels)
    {
      dataPointViewModels.ForEach(dpvm => { dpvm.ParentName = newParentName; });
      this.eventAggregator.GetEvent<DeviceDatapointRefreshEvent>()?.Publish(new SelsatiaEventArgs { Any = parent });
    }
    #endregion Components
    
    /// <summary>
    /// Shared by direct, component and dynamically added channels. All channels of one call are
    /// processed first and their view models added to the list in one batch at the end.
    /// </summary>
    private void AddDataPointsFromChannels(IEnumerable<IChannelModel> channelCollection, IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, string parentName)
    {
      IList<IDeviceDataPointViewModel> deviceDataPointViewModels = new List<IDeviceDataPointViewModel>();
      // A null channel collection yields no view models and no name observers.
      IChannelModel[] channelModels = channelCollection?.ToArray() ?? new IChannelModel[0];
      foreach (var channelModel in channelModels)
      {
        IIdObject[] parentIDs = null;
        string displayChannelName = null;
        IPhysicalDeviceModel physicalDevice = null;
        IKnxSystemSettingsModel knxSystemSettingsModel = null;

        // Renaming the channel later relocalizes the display channel name of all view models whose
        // parent channel has this channel's Id.
        PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.EntityName, channel => this.OnChannelNameChanged(viewModels, channel)).Register(this);
        this.entityLocalizerFactory.CreateAndCheckOrigin(
          channelModel,
          result => { displayChannelName = result; },
          this);
        var deviceDataPoints = repository.GetChildCollection<IDeviceDataPointModel>(channelModel, this.DataPointCollectionName);

        foreach (var deviceDataPointModel in deviceDataPoints)
        {
          IDeviceDataPointViewModel deviceDataPointViewModel;
          if (parentIDs == null)
          {
            // Same per-channel caching as for sub-component channels: the first data point uses
            // the full factory and seeds the values reused by the known-parent factory.
            deviceDataPointViewModel = this.createDeviceDataPointViewModel(deviceDataPointModel);
            deviceDataPointViewModel.DisplayChannelName = displayChannelName;
            deviceDataPointViewModel.ParentName = parentName;
            parentIDs = deviceDataPointViewModel.ParentIDs.ToArray();
            physicalDevice = deviceDataPointViewModel.PhysicalDeviceModel;
            displayChannelName = deviceDataPointViewModel.DisplayChannelName;
            deviceDataPointViewModels.Add(deviceDataPointViewModel);
            knxSystemSettingsModel = deviceDataPointViewModel.SystemSettings;
          }
          else
          {
            deviceDataPointViewModel = this.createDeviceDataPointViewModelWithKnownParent(
              deviceDataPointModel,
              parentIDs,
              displayChannelName,
              physicalDevice,
              channelModel,
              knxSystemSettingsModel);
            deviceDataPointViewModel.ParentName = parentName;
            deviceDataPointViewModels.Add(deviceDataPointViewModel);
          }
        }
        // KNX data points are appended after the channel's device data points. Their display name
        // is the channel's raw EntityName rather than the localized name, and they receive no
        // cached parent values.
        var knxDataPoints = this.GetChannelsKnxDatapoints(repository, channelModel);
        foreach (var knxDataPoint in knxDataPoints)
        {
          var dataPointViewModel = this.createKnxDataPointViewModel(knxDataPoint);
          dataPointViewModel.DisplayChannelName = channelModel.EntityName;
          dataPointViewModel.ParentName = parentName;
          displayChannelName = dataPointViewModel.DisplayChannelName;
          deviceDataPointViewModels.Add(dataPointViewModel);
        }
      }

      viewModels?.AddRange(deviceDataPointViewModels);
    }
    private IKnxDataPointModel[] GetChannelsKnxDatapoints(IRepository repository, IChannelModel channelModel)
    {
      // Channels whose type URN is one of the two listed types contribute no KNX data points; for
      // all others a null child collection also falls back to an empty array.
      if (!new[] { "de.selsatia.schema.channels.KnxGaChannel", "de.selsatia.schema.channels.VarChannel" }.Contains(channelModel.TypeUrn))
      {
        var knxDataPoints = repository.GetChildCollection<IKnxDataPointModel>(channelModel, QualifiedName.KnxDataPoints)?.ToArray();
        if (knxDataPoints != null)
        {
          return knxDataPoints;
        }
      }
      return new IKnxDataPointModel[0];
    }

    private void OnChannelNameChanged(SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IChannelModel channelModel)
    {
      // Matches view models to the renamed channel by Id of their parent channel, not by
      // reference.
      var deviceDataPoints = viewModels.Where(viewModel => viewModel.ParentChannel.Id.Equals(channelModel.Id)).ToArray();
      // When no view model belongs to the channel, localization is not requested at all.
      if (deviceDataPoints.Any())
      {
        string displayChannelName = null;
        // The callback fills the local used on the next line to update every matched view model.
        this.entityLocalizerFactory.CreateAndCheckOrigin(
          channelModel,
          result => { displayChannelName = result; },
          this);

        deviceDataPoints.ForEach(deviceDataPointViewModel => { deviceDataPointViewModel.DisplayChannelName = displayChannelName; });
      }
    }
    #region FlatListSynchronizer
    /// <summary>
    /// Adding channels builds view models for them, labelled with the name of the repository parent
    /// of the first added channel, so all channels of one add event share that label. Removing
    /// channels removes view models whose ParentIDs contain a removed channel's Id; clearing uses
    /// the observed collection itself as the parent set.
    /// </summary>
    private void ObserveChannelCollection(
      IRepository repository,
      SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels,
      IObservableCollection<IChannelModel> collection)
    {
      // The synchronizer is created with this producer as host and is disposed when the method
      // ends, after its add, remove and clear handlers are set.
      using (IFlatListSynchronizer flatListSynchronizer = new FlatListSynchronizer(this))
      {
        flatListSynchronizer
          .ObserveCollection(collection)
          .OnAdd(newChannels =>
          {
            var channelGroup = newChannels.OfType<IChannelModel>().ToArray();
            this.AddDataPointsFromChannels(
              channelGroup,
              repository,
              viewModels,
              (repository.GetParent<IServiceObject>(channelGroup.FirstOrDefault()) as INamedEntity)?.EntityName);
          })
          .OnRemove(oldChannels => { viewModels.Remove(this.GetViewModelsWithMatchingParent(oldChannels, viewModels)); })
          .OnClear(() => { viewModels.Remove(this.GetViewModelsWithMatchingParent(collection, viewModels)); });
      }
    }
    private void ObserveSubComponentCollection(IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IObservableCollection<IServiceObject> subComponentCollection)
    {
      using (IFlatListSynchronizer flatListSynchronizer = new FlatListSynchronizer(this))
      {
        flatListSynchronizer
          .ObserveCollection(subComponentCollection)
          .OnAdd(subComponents =>
          {
            // The added items are copied once so the parent lookup and the traversal see the same
            // set; the parent of the first item becomes the component name used in the bracketed
            // labels.
            var subComponentCollectionArray = subComponents.ToArray();
            this.AddDataPointsFromSubComponents(
              repository,
              viewModels,
              repository.GetParent<IServiceObject>(subComponentCollectionArray.FirstOrDefault()) as INamedEntity,
              subComponentCollectionArray);
          })
          .OnRemove(oldSubComponents => { viewModels.Remove(this.GetViewModelsWithMatchingParent(oldSubComponents, viewModels)); })
          .OnClear(() => { viewModels.Remove(this.GetViewModelsWithMatchingParent(subComponentCollection, viewModels)); });
      }
    }
    /// <summary>
    /// Components added later go through the full component traversal with the default parent
    /// observer; removed or cleared components take out view models whose ParentIDs contain their
    /// Id.
    /// </summary>
    private void ObserveComponentCollection(IRepository repository, SelsatiaObservableCollection<IDeviceDataPointViewModel> viewModels, IObservableCollection<IServiceObject> collection)
    {
      using (IFlatListSynchronizer flatListSynchronizer = new FlatListSynchronizer(this))
      {
        flatListSynchronizer
          .ObserveCollection(collection)
          .OnAdd(newComponents => { this.AddDataPointsFromComponents(repository, viewModels, newComponents); })
          .OnRemove(oldComponents => { viewModels.Remove(this.GetViewModelsWithMatchingParent(oldComponents, viewModels)); })
          .OnClear(() => { viewModels.Remove(this.GetViewModelsWithMatchingParent(collection, viewModels)); });
      }
    }
    /// <summary>
    /// Pairs every parent with every view model and keeps the view models whose ParentIDs contain
    /// that parent's Id; for example 2 parents and 3 view models give 6 checked pairs. A view model
    /// matching two parents appears twice. The query is deferred and runs when the caller
    /// enumerates it.
    /// </summary>
    private IEnumerable<IDeviceDataPointViewModel> GetViewModelsWithMatchingParent(IEnumerable<IServiceObject> parents, IEnumerable<IDeviceDataPointViewModel> viewModels)
    {
      return parents.SelectMany(parent => viewModels, (parent, viewModel) => new { parent, viewModel })
        .Where(a => a.viewModel.ParentIDs.Contains(a.parent.Id))
        .Select(a => a.viewModel);
    }
    #endregion FlatListSynchronizer
  }
}

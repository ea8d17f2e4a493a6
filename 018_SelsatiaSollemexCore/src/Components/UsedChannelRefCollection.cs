/*
 * Keeps an observable list of every enabled channel reference in the project, found by walking
 * physical devices, their sub-devices, components, sub-components and the channel reference lists
 * of components and sub-components. The list is filled at construction; after that, a change to
 * any collection in that tree, or to any reference's Enabled flag, calls UpdateCollection. That
 * method walks the tree again through a fresh repository, adds and removes entries so the list
 * matches the new result, and then registers observers on the new tree. Closing a project clears
 * the list.
 */
namespace Selsatia.Sollemex.Core.Components
{
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Components;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.Projects;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Logging;
  using log4net;
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;
  using Selsatia.Sollemex.Universal.Types;

  public class UsedChannelRefCollection : SelsatiaObservableCollection<IChannelRefModel>, IUsedChannelRefCollection
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsedChannelRefCollection));

    private readonly IRepositoryFactory repositoryFactory;

    private readonly IDevicesCollectionProvider devicesCollectionProvider;

    public UsedChannelRefCollection(
      IRepositoryFactory repositoryFactory,
      IDevicesCollectionProvider devicesCollectionProvider,
      Prism.Events.IEventAggregator eventAggregator)
      : base(CreateCollection(devicesCollectionProvider, repositoryFactory))
    {
      this.repositoryFactory = repositoryFactory;
      this.devicesCollectionProvider = devicesCollectionProvider;
      // The list is emptied when ClosingProjectEvent is published; observer registrations are left
      // as they are.
      eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe((args) => this.ClearWithoutEventing());
      this.UpdateObserver();
    }

    /// <summary>
    /// The repository is created only for the walk and is disposed once the filtered list has been
    /// built.
    /// </summary>
    private static SelsatiaObservableCollection<IChannelRefModel> CreateCollection(
      IDevicesCollectionProvider devicesCollectionProvider, IRepositoryFactory repositoryFactory)
    {
      using (var repository = repositoryFactory.CreateRepository())
      {
        var channelRefRelatedObjetCollection = new ChannelRefRelatedObjetCollection(devicesCollectionProvider, repository);

        return CreateCollection(channelRefRelatedObjetCollection);
      }
    }

    private static SelsatiaObservableCollection<IChannelRefModel> CreateCollection(
      ChannelRefRelatedObjetCollection channelRefObjects)
    {
      // Only references whose Enabled is true are kept, so disabling a reference drops it from
      // this list while it remains in its owner's list.
      var collection = new SelsatiaObservableCollection<IChannelRefModel>(
        channelRefObjects.ChannelRefs
          .Select(channelRefs => channelRefs)
          .Where(channelRef => channelRef.Enabled));
      return collection;
    }

    private void UpdateObserver(ChannelRefRelatedObjetCollection channelRefObjects = null)
    {
      // Earlier registrations are disposed first, so every call replaces the observers instead of
      // adding more on top of them.
      this.WeakEventListenerCollection.DisposeItemsAndClear();

      // The default of null serves the constructor, which has no walked tree to hand over, so one
      // is built here.
      if (channelRefObjects == null)
      {
        using (var repository = this.repositoryFactory.CreateRepository())
        {
          channelRefObjects = new ChannelRefRelatedObjetCollection(this.devicesCollectionProvider, repository);
        }
      }

      // Every level is observed separately because a change in any device, sub-device, component,
      // sub-component or channel reference list can add or drop channel references.
      new CollectionObserverFactory().Observe(channelRefObjects.Devices).OnChangeDo(this.UpdateCollection).Register(this);
      // Only sub-device sequences that raise collection-change events are observed; the empty
      // arrays that replace null results are skipped.
      channelRefObjects.DeviceSubDevices.OfType<INotifyCollectionChanged>().ForEach(subDevices => new CollectionObserverFactory().Observe(subDevices).OnChangeDo(this.UpdateCollection).Register(this));
      channelRefObjects.DeviceComponents.ForEach(components => new CollectionObserverFactory().Observe(components).OnChangeDo(this.UpdateCollection).Register(this));
      channelRefObjects.ComponentSubComponents.ForEach(subComponents => new CollectionObserverFactory().Observe(subComponents).OnChangeDo(this.UpdateCollection).Register(this));
      channelRefObjects.ChannelRefCollections.ForEach(channelRefs => new CollectionObserverFactory().Observe(channelRefs).OnChangeDo(this.UpdateCollection).Register(this));
      // Each reference gets its own observer on Enabled, because flipping that flag changes
      // membership without changing any collection.
      channelRefObjects.ChannelRefs.Select(channelRefs => channelRefs).ForEach(channelRef =>
        PropertyObserverFactory.CreateStatic(channelRef, () => channelRef.Enabled, ignore => this.UpdateCollection(null), false).Register(this));
    }

    /// <summary>
    /// Each change rebuilds the whole tree, not just the changed branch, and the same walk result
    /// is then passed to UpdateObserver, so observers always follow the tree that was just read.
    /// Example: the list holds A and B, and the new walk finds B and C; AddChannelRefs adds C, then
    /// RemoveChannelRefs removes A, leaving B and C.
    /// </summary>
    private void UpdateCollection(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        var channelRefsObjects = new ChannelRefRelatedObjetCollection(this.devicesCollectionProvider, repository);
        var allCurrentUsedChannelRefs = CreateCollection(channelRefsObjects);
        this.AddChannelRefs(allCurrentUsedChannelRefs);
        this.RemoveChannelRefs(allCurrentUsedChannelRefs);
        this.UpdateObserver(channelRefsObjects);
      }
    }

    private void AddChannelRefs(IEnumerable<IChannelRefModel> updatedReferences)
    {
      // Both arguments are copied into arrays first, so the lazily yielded results are compared
      // against a snapshot and are not affected by AddRange changing this list.
      this.AddRange(this.MissingChanneRefs(this.ToArray(), updatedReferences.ToArray()));
    }

    private void RemoveChannelRefs(IEnumerable<IChannelRefModel> updatedReferences)
    {
      // The arguments are reversed here: it yields entries currently in the list that the new walk
      // no longer has. The snapshot lets Remove run inside the loop safely.
      foreach (var missingChannelRef in this.MissingChanneRefs(updatedReferences.ToArray(), this.ToArray()))
      {
        // A failed Remove is logged and the loop continues with the next entry.
        if (!this.Remove(missingChannelRef))
        {
          Log.Error(
            $"The ChannelRef {missingChannelRef.Id.Id} could not be removed from used channel reference collection.");
        }
      }
    }

    /// <summary>
    /// Yields, in order, each element of greaterCollection that minorCollection does not contain,
    /// using default equality. Duplicates in greaterCollection that are absent from minorCollection
    /// are yielded once per occurrence.
    /// </summary>
    private IEnumerable<IChannelRefModel> MissingChanneRefs(
      IChannelRefModel[] minorCollection,
      IChannelRefModel[] greaterCollection)
    {
      foreach (var ref2 in greaterCollection)
      {
        if (!minorCollection.Contains(ref2))
          yield return ref2;
      }
    }

    /// <summary>
    /// One walk of the device tree. Each level is turned into an array, so every repository lookup
    /// runs only once and the lists that are observed are the same instances that were read.
    /// </summary>
    private class ChannelRefRelatedObjetCollection
    {
      public ChannelRefRelatedObjetCollection(IDevicesCollectionProvider devicesCollectionProvider, IRepository repository)
      {
        this.Devices = devicesCollectionProvider.GetAllPhysicalDevices();
        // A null result from a lookup becomes an empty collection, so the SelectMany flattening
        // and the observer setup never meet null.
        this.DeviceSubDevices = this.Devices.Select(device => devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device, null) ?? new ISubDeviceModel[] { }).ToArray();
        var allSubDevices = this.DeviceSubDevices.SelectMany(subDevices => subDevices).ToArray();
        this.DeviceComponents = allSubDevices
          .Select(subDevice => repository.GetChildCollection<IComponentModel>(subDevice, QualifiedName.Components) ?? new SelsatiaObservableCollection<IComponentModel>()).ToArray();
        var allComponents = this.DeviceComponents.SelectMany(deviceComponents => deviceComponents).ToArray();
        this.ComponentSubComponents = allComponents
          .Select(component => repository.GetChildCollection<ISubComponentModel>(component, QualifiedName.GenericSubComponents) ?? new SelsatiaObservableCollection<ISubComponentModel>()).ToArray();
        var allSubComponents = this.ComponentSubComponents.SelectMany(componentSubComponents => componentSubComponents).ToArray();
        // Component-level reference lists come first, followed by the lists of all sub-components.
        this.ChannelRefCollections = allComponents
          .Select(component => repository.GetChildCollection<IChannelRefModel>(component, QualifiedName.ChannelRefs) ?? new SelsatiaObservableCollection<IChannelRefModel>())
          .Concat(
            allSubComponents.Select(subComponent => repository.GetChildCollection<IChannelRefModel>(subComponent, QualifiedName.ChannelRefs) ?? new SelsatiaObservableCollection<IChannelRefModel>())).ToArray();
        // A reference that appears in two lists appears twice in ChannelRefs.
        this.ChannelRefs = this.ChannelRefCollections.SelectMany(channelRefs => channelRefs).ToArray();
      }

      public IObservableCollection<IPhysicalDeviceModel> Devices { get; }

      public IEnumerable<IEnumerable<ISubDeviceModel>> DeviceSubDevices { get; }

      public IEnumerable<IObservableCollection<IComponentModel>> DeviceComponents { get; }

      public IEnumerable<IObservableCollection<ISubComponentModel>> ComponentSubComponents { get; }

      public IEnumerable<IObservableCollection<IChannelRefModel>> ChannelRefCollections { get; }

      public IEnumerable<IChannelRefModel> ChannelRefs { get; }
    }
  }
}

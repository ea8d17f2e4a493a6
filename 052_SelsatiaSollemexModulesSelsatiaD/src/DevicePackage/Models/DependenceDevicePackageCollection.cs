/*
 * Merges several prioritized device package collections into one collection that holds one package
 * per PackageId. The constructor subscribes to each source's change events and loads its current
 * packages. An Add event re-resolves the added ids, searching sources from the lowest Priority
 * value. A Remove event searches from the highest value for a remaining copy, or drops the id.
 * Reset, Replace and Move rebuild the whole collection. Each change resolves ids by searching the
 * sources again, not by trusting the changed item.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public abstract class DependenceDevicePackageCollection : DevicePackageCollectionBase<IPackageDeviceModel>, IWeakEventListenerHost
    {
        private readonly string collectionName;
        /// <summary>
        /// Deferred LINQ ordering, ascending by Priority, over the constructor's array; it is
        /// sorted again each time it is enumerated.
        /// </summary>
        private readonly IOrderedEnumerable<PrioritizedDevicePackageCollection> prioritizedCollections;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();


        protected internal class PrioritizedDevicePackageCollection
        {
            public int Priority { get; set; }
            public IDevicePackageCollectionQueryContained<IPackageDeviceModel> Collection { get; set; }
        }

        protected internal DependenceDevicePackageCollection(string collectionName = "DependenceDevicePackageCollection", 
                                                            params PrioritizedDevicePackageCollection[] prioritizedCollections)
        {
            this.prioritizedCollections = prioritizedCollections.OrderBy(prioritizedCollection => prioritizedCollection.Priority);
            this.collectionName = collectionName;
            // Sources are loaded in array order, not priority order; the result is the same
            // because each added id is resolved by a search in ascending priority.
            prioritizedCollections.ForEach(entry =>
            {
                new CollectionObserverFactory()
                    .Observe(entry.Collection)
                    .OnChangeDo(UpdateDependendPackages)
                    .Register(this);

                AddOrUpdatePackages(entry.Collection);
            });

        }

        /// <summary>
        /// Returns null when no source has exactly this priority; with equal priorities, the
        /// earliest in the constructor's array wins because OrderBy is stable.
        /// </summary>
        protected IDevicePackageCollectionQueryContained<IPackageDeviceModel> GetCollectionByPriority(int priority)
        {
            var item = prioritizedCollections.FirstOrDefault(entry => entry.Priority == priority);
            return item?.Collection;
        }

        private void UpdateDependendPackages(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddOrUpdatePackages(args.NewItems.OfType<IPackageDeviceModel>());
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveOrUpdatePackages(args.OldItems.OfType<IPackageDeviceModel>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    RemoveAllCurrentItemsAndReInitializeItems();
                    break;
            }
        }
        private void RemoveAllCurrentItemsAndReInitializeItems()
        {
            // Clear raises Reset on this collection, then every source is reloaded.
            Clear();
            prioritizedCollections.ForEach(prioritizedCollection => { AddOrUpdatePackages(prioritizedCollection.Collection); });
        }
        /// <summary>
        /// If sources with priorities 1 and 5 both hold package X, X from priority 1 is kept, even
        /// when the event came from the priority 5 source.
        /// </summary>
        private void AddOrUpdatePackages(IEnumerable<IPackageDeviceModel> items)
        {
            UpdateCollection(prioritizedCollections.OrderBy(item => item.Priority),
                             (col, item) => { col.Add(item); },  // automatically overwrite packages with same packageId
                             item => $"Added {item.PackageId} to {collectionName} from[{item.FilePath}]",
                             items.ToArray());
        }
        private void RemoveOrUpdatePackages(IEnumerable<IPackageDeviceModel> items)
        {
            // If X leaves the priority 1 source while the sources with 3 and 5 still hold it, the
            // copy from 5 takes its place; only when no source holds X is it removed.
            UpdateCollection(prioritizedCollections.OrderByDescending(item => item.Priority),
                             (col, item) => { col.Remove(item); },
                             item => $"Removed {item.PackageId} from {collectionName} from[{item.FilePath}]",
                             items.ToArray());
        }
        private void UpdateCollection(IOrderedEnumerable<PrioritizedDevicePackageCollection> orderedDeviceCollections,
                                      Action<DevicePackageCollectionBase<IPackageDeviceModel>, IPackageDeviceModel> updateAction,
                                      Func<IPackageDeviceModel, string> actionMessage,
                                      params IPackageDeviceModel[] items)
        {
            // A found copy replaces the entry by PackageId through Remove then Add, raising one
            // event each; updateAction runs only when no source holds the id.
            foreach (var item in items)
            {
                var refresh = FindItemInAllCollections(orderedDeviceCollections, item.PackageId);
                if (refresh != null)
                { // found entry and need refresh
                    Remove(item);
                    Add(refresh);
                    Log.Debug($"Udpated {item.PackageId} in {collectionName} from [{item.FilePath}]");
                    continue;
                }

                // REMOVED or ADDED
                updateAction(this, item);
                Log.Debug(actionMessage(item));
            }
        }
        private IPackageDeviceModel FindItemInAllCollections(IOrderedEnumerable<PrioritizedDevicePackageCollection> orderedDeviceCollections,
                                                             string packageId)
        {
            IPackageDeviceModel refresh = null;
            foreach (var item in orderedDeviceCollections)
            {
                // Each source is asked by id; the first non-null hit in the given order wins, and
                // null means no source has it.
                refresh = item.Collection[packageId];
                if (refresh != null)
                {
                    break;
                }
            }
            return refresh;
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DependenceDevicePackageCollection));
    }
}

/*
 * Builds a live tracker that follows the configuration state of a physical device's commissioning
 * components. Create looks up the device's configurable channel and wraps it in a URN service and
 * then a state retriever. It also builds a dictionary of the components keyed by URN and hands it
 * to the updater. A collection observer keeps that dictionary in step with the observable
 * collection as items are added, removed or reset, so the updater sees later changes without being
 * rebuilt. The tracker is then made from the device, the updater and an optional notification
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Services;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class ComponentsConfigurationStateLiveTrackerFactory : IComponentsConfigurationStateLiveTrackerFactory
    {
        private readonly IConfigurableChannelProvider configurableChannelProvider;
        /// <summary>
        /// The injected delegates are called in a fixed order by Create: URN service from channel,
        /// retriever from URN service, updater from retriever and URN map, and the tracker last
        /// from the updater.
        /// </summary>
        private readonly Func<IChannelSimpleModel, IConfigurationChannelUrnService> createConfigurationChannelUrnService;
        private readonly Func<IConfigurationChannelUrnService, IConfigurationStateRetriever> createComponentsStateRetriever;
        private readonly Func<IPhysicalDeviceModel, IComponentsConfigurationStateUpdater, IDualTecCommissioningNotificationHandler, IComponentsConfigurationStateLiveTracker> createComponentsConfigurationStateLiveTracker;
        private readonly Func<IPhysicalDeviceModel, IConfigurationStateRetriever, IDictionary<string, IConfigurableCommissioningComponent>, IComponentsConfigurationStateUpdater> createComponentsConfigurationUpdater;

        public ComponentsConfigurationStateLiveTrackerFactory(IConfigurableChannelProvider configurableChannelProvider,
            Func<IChannelSimpleModel, IConfigurationChannelUrnService> createConfigurationChannelUrnService,
            Func<IConfigurationChannelUrnService, IConfigurationStateRetriever> createComponentsStateRetriever,
            Func<IPhysicalDeviceModel, IComponentsConfigurationStateUpdater, IDualTecCommissioningNotificationHandler, IComponentsConfigurationStateLiveTracker> createComponentsConfigurationStateLiveTracker,
            Func<IPhysicalDeviceModel, IConfigurationStateRetriever, IDictionary<string, IConfigurableCommissioningComponent>, IComponentsConfigurationStateUpdater> createComponentsConfigurationUpdater)
        {
            this.configurableChannelProvider = configurableChannelProvider;
            this.createConfigurationChannelUrnService = createConfigurationChannelUrnService;
            this.createComponentsStateRetriever = createComponentsStateRetriever;
            this.createComponentsConfigurationStateLiveTracker = createComponentsConfigurationStateLiveTracker;
            this.createComponentsConfigurationUpdater = createComponentsConfigurationUpdater;
        }

        public IComponentsConfigurationStateLiveTracker Create(IObservableCollection<IConfigurableCommissioningComponent> componentStateItems, IPhysicalDeviceModel physicalDeviceModel)
        {
            // Passes a null notification handler, which goes straight on to the tracker delegate.
            return Create(componentStateItems, physicalDeviceModel, null);
        }

        public IComponentsConfigurationStateLiveTracker Create(IObservableCollection<IConfigurableCommissioningComponent> componentStateItems, IPhysicalDeviceModel physicalDeviceModel, IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler)
        {
            IChannelSimpleModel configurableChannel = configurableChannelProvider.GetChannel(physicalDeviceModel);
            // The null-conditional call means a missing delegate yields a null URN service, which
            // is still passed to the retriever delegate. That delegate is invoked without a null
            // check.
            IConfigurationChannelUrnService configurationChannelUrnService = createConfigurationChannelUrnService?.Invoke(configurableChannel);
            // Only components with a non-empty URN are kept. For URNs "a", "" and "b", the keys
            // are "a" and "b". ToDictionary throws ArgumentException if two components share a
            // URN, whereas later adds through UpdateDictionary overwrite instead.
            SyncedComponentStates componentStates = new SyncedComponentStates { Items = componentStateItems?.Where(ccc => !string.IsNullOrEmpty(ccc.GetUrn())).ToDictionary(k => k.GetUrn(), v => v) };
            IConfigurationStateRetriever configurationStateRetriever = createComponentsStateRetriever.Invoke(configurationChannelUrnService);
            // The updater gets the wrapper rather than the inner dictionary, so entries changed
            // later by UpdateDictionary are visible to it through the same object.
            IComponentsConfigurationStateUpdater componentsConfigurationStateUpdater = createComponentsConfigurationUpdater.Invoke(physicalDeviceModel, configurationStateRetriever, componentStates);

            // Subscriptions start only after the initial map is built, so changes made before this
            // point are not replayed. The host given to Register is the wrapper itself, which
            // carries a WeakEventListenerCollection.
            new CollectionObserverFactory()
                .Observe(componentStateItems)
                .OnChangeDo(args => UpdateDictionary(componentStates, args))
                .Register(componentStates);

            // The tracker is built last, once the updater and its synced dictionary already exist.
            return createComponentsConfigurationStateLiveTracker.Invoke(physicalDeviceModel, componentsConfigurationStateUpdater, dualTecCommissioningNotificationHandler);
        }

        /// <summary>
        /// Only Add, Remove and Reset change the map; any other action, such as Replace or Move,
        /// leaves it as it is.
        /// </summary>
        private void UpdateDictionary(SyncedComponentStates componentStates, NotifyCollectionChangedEventArgs args)
        {
            switch(args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach(var item in args.NewItems.OfType<IConfigurableCommissioningComponent>())
                    {
                        // As in the initial build, items with a null or empty URN are skipped. A
                        // URN already present is mapped to the newly added item.
                        string urn = item.GetUrn();
                        if(string.IsNullOrEmpty(urn))
                        {
                            continue;
                        }
                        componentStates[urn] = item;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach(var item in args.OldItems.OfType<IConfigurableCommissioningComponent>())
                    {
                        // Removing a URN that is not present returns false and does not throw. A
                        // null URN, never stored, is looked up as an empty one.
                        componentStates.Remove(item.GetUrn() ?? string.Empty);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset empties the map without reading the collection again.
                    componentStates.Clear();
                    break;
            }
        }

        /// <summary>
        /// Forwards every IDictionary member to Items and adds the weak-listener collection needed
        /// to act as a registration host for the collection observer.
        /// </summary>
        private class SyncedComponentStates : IWeakEventListenerHost, IDictionary<string, IConfigurableCommissioningComponent>
        {
            /// <summary>
            /// Set once in Create from the filtered component list; all dictionary members read
            /// through this property.
            /// </summary>
            public IDictionary<string, IConfigurableCommissioningComponent> Items { get; set; }

            public int Count => Items.Count;
            public bool IsReadOnly => Items.IsReadOnly;
            public ICollection<string> Keys => Items.Keys;
            public ICollection<IConfigurableCommissioningComponent> Values => Items.Values;
            /// <summary>
            /// Created once per wrapper and never replaced, so the same listener collection lasts
            /// as long as the wrapper does.
            /// </summary>
            public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();
            /// <summary>
            /// The setter adds or overwrites, which is what UpdateDictionary relies on for a
            /// repeated URN. On the dictionary built by ToDictionary, the getter throws
            /// KeyNotFoundException for an unknown URN.
            /// </summary>
            public IConfigurableCommissioningComponent this[string key] { get => Items[key]; set => Items[key] = value; }

            public IEnumerator<KeyValuePair<string, IConfigurableCommissioningComponent>> GetEnumerator() => Items.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
            public void Add(KeyValuePair<string, IConfigurableCommissioningComponent> item) => Items.Add(item);
            public void Clear() => Items.Clear();
            public bool Contains(KeyValuePair<string, IConfigurableCommissioningComponent> item) => Items.Contains(item);
            public void CopyTo(KeyValuePair<string, IConfigurableCommissioningComponent>[] array, int arrayIndex) => Items.CopyTo(array, arrayIndex);
            public bool Remove(KeyValuePair<string, IConfigurableCommissioningComponent> item) => Items.Remove(item);
            public bool ContainsKey(string key) => Items.ContainsKey(key);
            public void Add(string key, IConfigurableCommissioningComponent value) => Items.Add(key, value);
            /// <summary>
            /// Returns false rather than throwing when the key is absent, which UpdateDictionary
            /// relies on when removing items that were never stored.
            /// </summary>
            public bool Remove(string key) => Items.Remove(key);
            public bool TryGetValue(string key, out IConfigurableCommissioningComponent value) => Items.TryGetValue(key, out value);
        }
    }
}

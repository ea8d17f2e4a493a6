/*
 * Subscribes the usage statistics device observer to every discovered device, both existing and
 * added later. Start hooks collection changes, then walks the current devices. Each device's
 * subscription is kept in _observers keyed by Uid, so a device is stored only once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.UsageStatistics
{
    internal class UsageStatisticsDeviceCollectionObserver : IStartable, IWeakEventListenerHost
    {
        private readonly IDiscoveredDeviceCollection _devices;
        private readonly IUsageStatisticsDeviceObserver _observer;
        /// <summary>
        /// Holds the IDisposable from each Observe call. Nothing here removes or disposes them.
        /// </summary>
        private readonly ConcurrentDictionary<string, IDisposable> _observers = new ConcurrentDictionary<string, IDisposable>();

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public UsageStatisticsDeviceCollectionObserver(IDiscoveredDeviceCollection devices, IUsageStatisticsDeviceObserver observer)
        {
            _devices = devices;
            _observer = observer;
        }

        public void Start()
        {
            new CollectionObserverFactory()
                .Observe(_devices)
                .OnChangeDo(OnCollectionChanged)
                .Register(this);

            // This runs after the change hook is registered, so a device added in between is seen
            // by both paths and deduplicated by GetOrAdd.
            _devices.ForEach(Observe);
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Only Add is handled. Remove, Replace and Reset leave existing subscriptions in
            // place.
            if (NotifyCollectionChangedAction.Add == obj.Action)
            {
                obj.NewItems.OfType<IDiscoveredDeviceModel>().Foreach(Observe);
            }
        }

        private void Observe(IDiscoveredDeviceModel device)
        {
            _observers.GetOrAdd(device.Uid, arg => _observer.Observe(device));
        }
    }
}

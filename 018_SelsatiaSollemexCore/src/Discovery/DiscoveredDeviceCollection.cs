/*
 * Holds discovered devices in a thread-safe dictionary keyed by each device's Uid and raises
 * CollectionChanged when an entry is added or removed or the store is cleared. It implements both
 * the discovery collection contract and IDictionary, so it can serve as the keyed store the
 * discovery manager takes. Every add path ignores any key it is given and uses the value's Uid
 * instead. Lookups return null for a missing key rather than throwing, and setting through the
 * indexer is not supported.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Core.Discovery
{
    public class DiscoveredDeviceCollection : IDiscoveredDeviceCollection, IDictionary<string, IDiscoveredDeviceModel>
    {
        private readonly ConcurrentDictionary<string, IDiscoveredDeviceModel> internalDictionary = new ConcurrentDictionary<string, IDiscoveredDeviceModel>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => this.internalDictionary.Count;

        public bool IsReadOnly => false;

        public ICollection<string> Keys => this.internalDictionary.Keys;

        public ICollection<IDiscoveredDeviceModel> Values => this.internalDictionary.Values;

        /// <summary>
        /// A missing key reads as null rather than throwing KeyNotFoundException, and assignment
        /// throws NotSupportedException, so entries only go in through Add.
        /// </summary>
        IDiscoveredDeviceModel IDictionary<string, IDiscoveredDeviceModel>.this[string key]
        {
            get
            {
                IDiscoveredDeviceModel idm = null;
                this.TryGetValue(key, out idm);
                return idm;
            }
            set => throw new NotSupportedException();
        }

        public IDiscoveredDeviceModel this[string deviceId]
        {
            get
            {
                IDiscoveredDeviceModel idm = null;
                this.TryGetValue(deviceId, out idm);
                return idm;
            }
        }

        public bool ContainsKey(string key)
        {
            return this.internalDictionary.ContainsKey(key);
        }

        /// <summary>
        /// The key argument is ignored: Add("x", device with Uid "A") stores the device under "A".
        /// </summary>
        public void Add(string key, IDiscoveredDeviceModel value)
        {
            this.Add(value);
        }

        public void Add(IDiscoveredDeviceModel item)
        {
            // TryAdd fails on a duplicate Uid, so a second add of the same Uid keeps the first
            // entry and raises no event.
            if(this.internalDictionary.TryAdd(item.Uid, item))
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        public void Add(KeyValuePair<string, IDiscoveredDeviceModel> item)
        {
            this.Add(item.Value);
        }

        public bool Remove(KeyValuePair<string, IDiscoveredDeviceModel> item)
        {
            // Removes by key alone; the value in the pair is not compared.
            return this.Remove(item.Key);
        }

        public bool TryGetValue(string key, out IDiscoveredDeviceModel value)
        {
            return this.internalDictionary.TryGetValue(key, out value);
        }

        public void Clear()
        {
            this.internalDictionary.Clear();
            // A Reset notification carries no items, so listeners have to reread the whole
            // collection.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(KeyValuePair<string, IDiscoveredDeviceModel> item)
        {
            // Checks only the key, not whether the stored value matches the pair's value.
            return this.internalDictionary.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<string, IDiscoveredDeviceModel>[] array, int arrayIndex)
        {
            // Copies a point-in-time snapshot of the pairs, so concurrent changes cannot break the
            // copy partway.
            this.internalDictionary.ToArray().CopyTo(array, arrayIndex);
        }

        public bool Remove(string key)
        {
            IDiscoveredDeviceModel value;
            if (this.internalDictionary.TryRemove(key, out value))
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, value));
                return true;
            }
            return false;
        }
        IEnumerator<KeyValuePair<string, IDiscoveredDeviceModel>> IEnumerable<KeyValuePair<string, IDiscoveredDeviceModel>>.GetEnumerator()
        {
            return this.internalDictionary.GetEnumerator();
        }

        /// <summary>
        /// The public enumerator yields device models, while the IDictionary enumerator above
        /// yields key-value pairs.
        /// </summary>
        public IEnumerator<IDiscoveredDeviceModel> GetEnumerator()
        {
            return this.internalDictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic enumeration follows the public enumerator and yields device models, not
            // pairs.
            return this.GetEnumerator();
        }
    }
}

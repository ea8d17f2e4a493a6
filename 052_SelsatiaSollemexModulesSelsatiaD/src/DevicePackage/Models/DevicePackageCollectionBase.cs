/*
 * Stores packages in a thread-safe dictionary keyed by PackageId, so at most one package per id is
 * held and a later Add replaces an earlier one. Each query method wraps a snapshot of the current
 * values in a DevicePackageCollectionQuery and hands the call to it. Clear, Add and Remove raise
 * CollectionChanged with the Reset, Add and Remove actions. The dictionary is changed before the
 * event fires, so handlers already see the new state.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Collections;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public abstract class DevicePackageCollectionBase<T> : IObservableCollection<T>, IDevicePackageCollectionQuery<T> where T : class, IPackageInformation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DevicePackageCollectionBase<T>));
        private readonly ConcurrentDictionary<string, T> items = new ConcurrentDictionary<string, T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected DevicePackageCollectionBase()
        {
        }

        public int Count { get { return items.Count; } }
        protected IEnumerable<T> Items { get { return items.Values; } }

        /// <summary>
        /// Returns null instead of throwing for a null or empty id or for an id that is not
        /// present.
        /// </summary>
        public virtual T this[string devicePackageId] 
        {
            get
            {
				if (string.IsNullOrEmpty(devicePackageId) || !items.ContainsKey(devicePackageId))
				{
					return null;
				}
				else
				{
					return items[devicePackageId];
				}
            }
        }

        /// <summary>
        /// ConcurrentDictionary.Values copies the values at call time, so later changes do not
        /// affect a query already returned.
        /// </summary>
        public IDevicePackageCollectionQuery<T> GetDevicesByIndex(int hardwareIndex)
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetDevicesByIndex(hardwareIndex);
        }

        public IDevicePackageCollectionQuery<T> GetDevicesByTypeCode(string deviceTypeCode)
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetDevicesByTypeCode(deviceTypeCode);
        }

        public IDevicePackageCollectionQuery<T> GetDevicesBySystemType(SystemTypeEnum systemType)
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetDevicesBySystemType(systemType);
        }

        public IDevicePackageCollectionQuery<T> GetDeviceByMajorAndMinorVersion(string requestedVersion)
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetDeviceByMajorAndMinorVersion(requestedVersion);
        }

        public IDevicePackageCollectionQuery<T> GetDevicesByFilter(Predicate<T> filter)
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetDevicesByFilter(filter);
        }

        public T GetLatestVersion()
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetLatestVersion();
        }
        public T GetLatestVersionWithHardwareIndex()
        {
            return new DevicePackageCollectionQuery<T>(items.Values).GetLatestVersionWithHardwareIndex();
        }

        public IEnumerator<T> GetEnumerator() { return items.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Clear()
        {
            items.Clear();
            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Linear search over all values using T's equality, not a lookup by PackageId.
        /// </summary>
        public bool Contains(T value) { return items.Values.Contains(value); }

        /// <summary>
        /// Each value overwrites any entry with the same PackageId after a warning. One Add event
        /// then lists all given values, replaced ones included, and fires even for an empty array.
        /// A null value throws when its PackageId is read.
        /// </summary>
        internal void Add(params T[] values)
        {
            foreach (var value in values)
            {
                if (items.ContainsKey(value.PackageId))
                {
                    Log.Warn("Device package with id '" + value.PackageId + "' already exists. And will be replaced next.");
                }

                items.AddOrUpdate(value.PackageId, value, (key, val) => value);
            }

            var handler = CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, values));
            }
        }
        /// <summary>
        /// Values whose PackageId is absent are skipped. The event carries only the stored objects
        /// that were actually removed, not the arguments, and fires even when that list is empty.
        /// </summary>
        internal void Remove(params T[] values)
        {
            IList<T> removedValues = new List<T>();
			foreach (var value in values)
			{
				T removedValue;
				if (items.TryRemove(value.PackageId, out removedValue))
				{
					removedValues.Add(removedValue);
				}
			}
            var handler = CollectionChanged;
            if (handler != null)
            {
                // The cast selects the IList constructor overload; an IList<T> alone would bind to
                // the single-object overload and report the whole list as one item.
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, (IList)removedValues));
            }
        }
    }
}

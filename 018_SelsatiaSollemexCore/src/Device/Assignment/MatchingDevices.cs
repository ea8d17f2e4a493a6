/*
 * Builds the candidate list for one physical device model from the discovered devices. It keeps
 * devices that the connection pool does not report offline and that are not already paired, then
 * classifies them by device type. Result tells DeviceSelector whether any candidate has the
 * model's full type and whether any shares its main type. It also holds the first same-main-type
 * device with a different revision, and it enumerates the full-type matches only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Device.Assignment.Interfaces;

namespace Selsatia.Sollemex.Core.Device.Assignment
{
    internal class MatchingDevices : IMatchingDevices
    {
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly IPhysicalDeviceModel deviceModel;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly Func<string, IDeviceType> createDeviceType;

        public MatchingDevices(IDiscoveredDeviceCollection discoveredDeviceCollection, IPhysicalDeviceModel deviceModel, IDevicesCollectionProvider devicesCollectionProvider, IStatefulConnectionPool connectionPool, Func<string, IDeviceType> createDeviceType)
        {
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.deviceModel = deviceModel;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.connectionPool = connectionPool;
            this.createDeviceType = createDeviceType;
        }

        public IMatchingDevicesResult GetResult()
        {
            // Both filters are lazy Where clauses; they run when Result's constructor calls
            // ToArray, so pool and pairing state are read at that moment.
            var onlyRecentlyAvailable = discoveredDeviceCollection.Where(WasRecentlyAvailable);
            var notAlreadyAssigned = onlyRecentlyAvailable.Where(NotAlreadyPaired);
            return new Result(createDeviceType, deviceModel, notAlreadyAssigned);
        }

        private bool NotAlreadyPaired(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // Fetches the paired list anew for each candidate; a missing provider or list counts
            // as not paired and keeps the device.
            return devicesCollectionProvider?.GetAllPairedDevices()?.FirstOrDefault(pairedDevice => pairedDevice.DeviceId == discoveredDeviceModel.Uid) == null;
        }

        private bool WasRecentlyAvailable(IDiscoveredDeviceModel discoveredDevice)
        {
            var recentlyConnectedDevice = connectionPool?.GetConnection(discoveredDevice.Uid);
            // A device with no pooled connection is kept; only a connection reporting offline
            // removes it.
            if (recentlyConnectedDevice == null) return true;
            return recentlyConnectedDevice.IsOffline != true;
        }

        internal class Result : IMatchingDevicesResult
        {
            private readonly IEnumerable<IDiscoveredDeviceModel> matchingItemsByFullType;

            public Result(Func<string, IDeviceType> createDeviceType, IPhysicalDeviceModel deviceModel, IEnumerable<IDiscoveredDeviceModel> discoveredDeviceModels)
            {
                // The model's type is parsed once; each candidate's type is parsed again for the
                // main-type comparison and for the revision check.
                var deviceModelType = createDeviceType(deviceModel.Type);
                var discoveredDevices = discoveredDeviceModels.ToArray();
                // Filters the materialized array, so repeated enumeration sees the same candidates
                // and does not re-run the pool and pairing filters.
                matchingItemsByFullType = discoveredDevices.Where(discoveredDevice => discoveredDevice.Type == deviceModel.Type);
                ExactDeviceTypeMatch = matchingItemsByFullType.Any();
                var matchingByMainType = discoveredDevices.Where(discoveredDeviceType => createDeviceType(discoveredDeviceType.Type).MainType == deviceModelType.MainType).ToArray();
                AnyMainTypeMatches = matchingByMainType.Any();
                // Null when there is no main-type match or every main-type match has the model's
                // revision.
                FoundDevice = matchingByMainType.FirstOrDefault(matchingDevice => createDeviceType(matchingDevice.Type).Revision != deviceModelType.Revision);
            }

            public IDiscoveredDeviceModel FoundDevice { get; private set; }

            public bool ExactDeviceTypeMatch { get; private set; }

            public bool AnyMainTypeMatches { get; private set; }

            /// <summary>
            /// Enumerates only the full-type matches, so Count and First in DeviceSelector see
            /// exact matches and not revision variants.
            /// </summary>
            public IEnumerator<IDiscoveredDeviceModel> GetEnumerator()
            {
                return matchingItemsByFullType.GetEnumerator();
            }


            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}

/*
 * Creates device feature license services and caches them per device and per context type. The
 * creators come from an Autofac keyed index of delegates. ReceiveServicesForDevice creates a
 * service the first time a context type is requested and returns the stored one on later requests.
 * Closing a project clears the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Licensing.Services
{
    public class DeviceFeatureLicenseServiceFactory : IDeviceFeatureLicenseServiceFactory
    {
        /// <summary>
        /// Every value of the enum, in declaration order. This is the order the all-services
        /// indexer yields services.
        /// </summary>
        private static readonly DeviceFeatureLicenseContextType[] Features = Enum.GetValues(typeof(DeviceFeatureLicenseContextType)).OfType<DeviceFeatureLicenseContextType>().ToArray();
        private readonly IIndex<DeviceFeatureLicenseContextType, System.Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>> createDeviceFeatureServices;
        private readonly IDictionary<IPhysicalDeviceModel, IDictionary<DeviceFeatureLicenseContextType, IDeviceFeatureLicenseService>> serviceDictionary = new Dictionary<IPhysicalDeviceModel, IDictionary<DeviceFeatureLicenseContextType, IDeviceFeatureLicenseService>>();

        public DeviceFeatureLicenseServiceFactory(IEventAggregator eventAggregator, IIndex<DeviceFeatureLicenseContextType, Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>> createDeviceFeatureServices)
        {
            eventAggregator.GetEvent<Universal.Infrastructure.ClosedProjectEvent>().Subscribe(args => this.serviceDictionary.Clear());
            this.createDeviceFeatureServices = createDeviceFeatureServices;
        }

        /// <summary>
        /// The result is lazy, so services are created only as it is enumerated. Context types with
        /// no registered creator are skipped, so fewer services than enum values can come back.
        /// </summary>
        public IEnumerable<IDeviceFeatureLicenseService> this[IPhysicalDeviceModel physicalDevice] => this.ReceiveServicesForDevice(physicalDevice, Features);

        /// <summary>
        /// Single throws when no creator is registered for the context, because the sequence is
        /// then empty.
        /// </summary>
        public IDeviceFeatureLicenseService this[IPhysicalDeviceModel physicalDevice, DeviceFeatureLicenseContextType context] => this.ReceiveServicesForDevice(physicalDevice, context).Single();

        /// <summary>
        /// As an iterator, this does nothing until enumerated. Even the device's cache entry is
        /// created only on the first enumeration.
        /// </summary>
        private IEnumerable<IDeviceFeatureLicenseService> ReceiveServicesForDevice(IPhysicalDeviceModel physicalDevice, params DeviceFeatureLicenseContextType[] features)
        {
            if (!this.serviceDictionary.ContainsKey(physicalDevice))
            {
                this.serviceDictionary.Add(physicalDevice, new Dictionary<DeviceFeatureLicenseContextType, IDeviceFeatureLicenseService>());
            }

            foreach (var feature in features)
            {
                if (!this.serviceDictionary[physicalDevice].ContainsKey(feature))
                {
                    // A context type without a creator yields nothing and caches nothing, so each
                    // later request looks it up again.
                    if (this.createDeviceFeatureServices.TryGetValue(feature, out var createDeviceFeatureService))
                    {
                        this.serviceDictionary[physicalDevice].Add(feature, createDeviceFeatureService(physicalDevice));
                        yield return this.serviceDictionary[physicalDevice][feature];
                    }
                }
                else
                {
                    yield return this.serviceDictionary[physicalDevice][feature];
                }
            }
        }
    }
}

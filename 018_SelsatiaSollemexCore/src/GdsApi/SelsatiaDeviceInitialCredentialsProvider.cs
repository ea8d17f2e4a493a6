/*
 * Finds credentials for a discovered device by matching MAC addresses. It looks up the device by
 * id, creates credentials for each known physical device, and keeps the successful ones whose MAC
 * address matches. It returns a NetworkCredential built from the default user name and the
 * password of the first match.
 */
using System.Linq;
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using log4net;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class SelsatiaDeviceInitialCredentialsProvider : ISelsatiaDeviceInitialCredentialsProvider
    {
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceCredentialsService deviceCredentialsService;
        private readonly IDevicePasswordService devicePasswordService;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaDeviceInitialCredentialsProvider));

        public SelsatiaDeviceInitialCredentialsProvider(IDiscoveredDeviceCollection discoveredDeviceCollection, IDevicesCollectionProvider devicesCollectionProvider,
            IDeviceCredentialsService deviceCredentialsService, IDevicePasswordService devicePasswordService)
        {
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.deviceCredentialsService = deviceCredentialsService;
            this.devicePasswordService = devicePasswordService;
        }

        

        /// <summary>
        /// Returns false with credentials set to default when the id is not among the discovered
        /// devices or no physical device matches.
        /// </summary>
        public bool TryGetInitialDeviceCredentiala(string deviceId, out ICredentials credentials)
        {
            var device = discoveredDeviceCollection[deviceId];

            if (device is not null)
            {
                // Each physical device becomes credentials through SelectCredentials, and
                // FilterCredentials keeps those matching this device. OfType then narrows the
                // result to the MAC-bearing kind that carries the password used below.
                var credentialsWithMac = devicesCollectionProvider.GetAllPhysicalDevices()
                                                                  .SelectWhere(SelectCredentials, credentials => FilterCredentials(device, credentials))
                                                                  .OfType<IDeviceCredentialsWithMac>()
                                                                  .ToArray();

                if (credentialsWithMac is not null && credentialsWithMac.Any())
                {
                    // Several matches are only logged, and the first one in GetAllPhysicalDevices
                    // order wins.
                    if (credentialsWithMac.Length > 1)
                    {
                        Log.Debug($"More than one matching device found for '{device.MacAddress}'.");
                    }

                    // The user name comes from the password service and not from the matched
                    // credentials.
                    credentials = new NetworkCredential(devicePasswordService.DefaultUserName, credentialsWithMac.First().Password);
                    return true;
                }
            }

            credentials = default;
            return false;
        }

        private IDeviceCredentials SelectCredentials(IPhysicalDeviceModel physicaldevice)
        {
            return deviceCredentialsService.CreateCredentials(physicaldevice);
        }

        /// <summary>
        /// Only credentials with a Success result and a MAC address pass. A null MAC gives false,
        /// and the check ignores case, so "AA-BB" matches "aa-bb".
        /// </summary>
        private bool FilterCredentials(IDiscoveredDeviceModel discoveredDeviceModel, IDeviceCredentials credentials)
        {
            if (credentials is IDeviceCredentialsWithMac deviceCredentialsWithMac && (deviceCredentialsWithMac.Result == DeviceCredentialsResult.Success))
            {
                return deviceCredentialsWithMac.MacAddress?.Equals(discoveredDeviceModel.MacAddress, System.StringComparison.InvariantCultureIgnoreCase) ?? false;
            }
            return false;
        }
    }
}

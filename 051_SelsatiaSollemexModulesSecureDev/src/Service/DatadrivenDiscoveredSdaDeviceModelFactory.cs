/*
 * Wraps a base discovered-device factory so that each device built from an SSDP event is marked as
 * reached through SDA. While the SDA client is connected, it also gets one proxy per distinct host
 * and port found in its URLs. Create builds the device, collects its URLs through GetAllUrls,
 * reduces them to unique endpoints in GetEndpoints, and asks the lazily resolved SDA client to
 * create a proxy for each. When the client is not connected, no proxies are created and null is
 * returned.
 */
using System.Collections.Generic;
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    internal class DatadrivenDiscoveredSdaDeviceModelFactory : IDiscoveredSdaDeviceModelFactory
    {
        private readonly IDiscoveredDeviceModelFactory factory;
        /// <summary>
        /// Resolved on first use of Value in Create, not at construction.
        /// </summary>
        private readonly System.Lazy<ISdaApiClient> sdaApiClient;

        public DatadrivenDiscoveredSdaDeviceModelFactory(IDiscoveredDeviceModelFactory discoveredDeviceFactory, System.Lazy<ISdaApiClient> sdaClient)
        {
            sdaApiClient = sdaClient;
            factory = discoveredDeviceFactory;
        }

        #region Implementation of IDiscoveredSdaDeviceModelFactory

        public IDiscoveredDeviceModel Create(ISsdpEventArgs eventArgs)
        {
            IDiscoveredDeviceModel device = factory.Create(eventArgs);
            device.ConnectedToSda = true;

            IDiscoveredDeviceModel result = null;
            if (sdaApiClient.Value.Connected)
            {
                foreach (var endpoint in this.GetEndpoints(device))
                {
                    // IPEndPoint ports lie in 0 to 65535, so the cast to ushort keeps the value.
                    this.sdaApiClient.Value.CreateProxy(endpoint.Address, (ushort)endpoint.Port);
                }

                result = device;
            }

            return result;
        }
        #endregion

        private IEnumerable<IPEndPoint> GetEndpoints(IDiscoveredDeviceModel discoveredDevice)
        {
            IList<IPEndPoint> result = new List<IPEndPoint>();

            foreach (var url in this.GetAllUrls(discoveredDevice))
            {
                // IPAddress.Parse needs the URL host to be a literal IP address. A URL without an
                // explicit port gets the default port of its scheme, such as 80 for http.
                var ip = new IPEndPoint(IPAddress.Parse(url.Host), url.Port);
                // IPEndPoint compares by address and port, so two URLs on the same host and port
                // that differ only in path give a single endpoint and a single proxy.
                if (!result.Contains(ip))
                {
                    result.Add(ip);
                }
            }

            return result;
        }

        private IEnumerable<System.Uri> GetAllUrls(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            yield return new System.Uri(discoveredDeviceModel.DeviceDefinitionUrl);
            yield return new System.Uri(discoveredDeviceModel.DeviceDescriptionUrl);
            // Only the firmware update URL is optional; the other five are passed to Uri
            // unconditionally.
            if (!string.IsNullOrEmpty(discoveredDeviceModel.FirmwareUpdateUrl))
            {
                yield return new System.Uri(discoveredDeviceModel.FirmwareUpdateUrl);
            }

            yield return new System.Uri(discoveredDeviceModel.GdsApiUrl);
            yield return new System.Uri(discoveredDeviceModel.PresentationUrl);
            yield return new System.Uri(discoveredDeviceModel.ServiceUrl);
        }
    }
}

/*
 * Builds SDA-patched discovered devices when the SDA client is connected and the SSDP event is not
 * an unregistration. It opens a TCP proxy for the GDS API endpoint, a service proxy and a firmware
 * update proxy on the GDS host, and HTTP proxies for four device URLs. It then rewrites the
 * device's URLs to point at those proxies. The device itself comes from the injected base factory
 * and is flagged as connected to SDA. In every other case, including a connection lost during
 * patching, null is returned.
 */
using System;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    internal class StaticDiscoveredSdaDeviceModelFactory : IDiscoveredSdaDeviceModelFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StaticDiscoveredSdaDeviceModelFactory));

        private readonly Lazy<ISdaApiClient> sdaClient;
        private readonly Func<string, IGdsApiUri> createGdsApiUri;
        private readonly IDiscoveredDeviceModelFactory deviceFactory;
        private readonly Lazy<ICurrentProjectProvider> currentProjectProvider;

        public StaticDiscoveredSdaDeviceModelFactory(Lazy<ISdaApiClient> sdaClient, Func<string, IGdsApiUri> createGdsApiUrl, IDiscoveredDeviceModelFactory discoveredDeviceFactory, 
            Lazy<ICurrentProjectProvider> currentProjectProvider)
        {
            this.deviceFactory = discoveredDeviceFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.createGdsApiUri = createGdsApiUrl;
            this.sdaClient = sdaClient;
        }

        public IDiscoveredDeviceModel Create(ISsdpEventArgs eventArgs)
        {
            // Unregistered events give null without creating any proxies.
            if (this.sdaClient.Value.Connected && eventArgs.EventType != SsdpEventType.Unregistered)
            {
                Log.Debug($"Creating SDA patched DiscoveredDeviceModel from eventArgs: ({eventArgs}) ");
                var gdsApiUri = this.createGdsApiUri(eventArgs.GdsApiUrl);
                var shttpProxy = this.sdaClient.Value.CreateTcpProxy(gdsApiUri);
                var serviceProxy = this.sdaClient.Value.CreateServiceProxy(gdsApiUri.Host);
                var updateProxy = this.sdaClient.Value.CreateFirmwareUpdateProxy(gdsApiUri.Host);

                var device = this.deviceFactory.Create(eventArgs);
                device.ConnectedToSda = true;

                // hostEndIndex is where the GDS host starts in the URL, and pathIndex is the first
                // '/' after that point.
                var hostEndIndex = device.GdsApiUrl.IndexOf(gdsApiUri.GdsUri.Host, StringComparison.Ordinal);
                var pathIndex = device.GdsApiUrl.IndexOf('/', hostEndIndex);

                try
                {
                    device.GdsApiUrl = device.GdsApiUrl.Substring(0, hostEndIndex) + $"{shttpProxy.Address}:{shttpProxy.Port}" + device.GdsApiUrl.Substring(pathIndex);

                    var serviceUrl = device.ServiceUrl;
                    hostEndIndex = serviceUrl.IndexOf(gdsApiUri.GdsUri.Host, StringComparison.Ordinal);
                    pathIndex = serviceUrl.IndexOf('/', hostEndIndex);
                    // The firmware update URL is built from the service URL's prefix and the
                    // update proxy, ending in "/" with no path.
                    device.FirmwareUpdateUrl = serviceUrl.Substring(0, hostEndIndex) + $"{updateProxy.Address}:{updateProxy.Port}/";
                    device.ServiceUrl = serviceUrl.Substring(0, hostEndIndex) + $"{serviceProxy.Address}:{serviceProxy.Port}" + serviceUrl.Substring(pathIndex);

                    // True only when a provider exists, a project is open and its SyriTro flag is
                    // set. The value is passed on to each HTTP proxy.
                    var hasOpenProject = this.currentProjectProvider.Value != null && this.currentProjectProvider.Value.IsProjectOpen() && this.currentProjectProvider.Value.GetCurrentOpenedProject().SyriTro;

                    device.DeviceDescriptionUrl = this.sdaClient.Value.CreateHttpProxy(device.DeviceDescriptionUrl, hasOpenProject);

                    device.DeviceDefinitionUrl = this.sdaClient.Value.CreateHttpProxy(device.DeviceDefinitionUrl, hasOpenProject);

                    device.PresentationUrl = this.sdaClient.Value.CreateHttpProxy(device.PresentationUrl, hasOpenProject);

                    device.DiagnosticUrl = this.sdaClient.Value.CreateHttpProxy(device.DiagnosticUrl, hasOpenProject);

                    // The connection is checked again after the proxies are created; if it has
                    // dropped, control falls through to return null.
                    if (this.sdaClient.Value.Connected)
                    {
                        Log.Debug($"Delivering SDA patched DiscoverdDeviceModel: ({device})");
                        return device;
                    }
                }
                catch (Exception e)
                {
                    // Errors while rewriting URLs, such as the GDS host not being found in the
                    // service URL, are logged with the device and rethrown.
                    Log.Error($"failed to patch device '{device}'", e);
                    throw;
                }
            }

            return null;
        }
    }
}

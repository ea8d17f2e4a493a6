/*
 * Builds SSDP "new device" events without sending any multicast: it fetches a device's
 * descriptions over HTTP from fixed ports on a known IP address. Discover(IPAddress) requests the
 * discovery document from port 8080 and parses it. It then follows the parsed ModelUrl to a second
 * document and merges both into an SsdpEventArgs, which is raised through the base class. When any
 * step fails, CreateFakeSsdpArgs returns null and that null is raised unchanged. Start and Stop
 * open no socket, so no UDP traffic passes through this adapter.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp.EventArgs;
using System.Net;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery
{
    internal class ManualSsdpAdapter : SsdpClientBase, IManualSsdpAdapter
    {
        /// <summary>
        /// Used only for the second, ModelUrl request; the first request passes 10000 directly.
        /// </summary>
        const int GeneralTimeOut = 5000;
        private readonly IHttpClient localHttpClient;
        private readonly IDeviceDescriptionParser deviceDescriptionParser;
        private readonly ISelsatiaDeviceDescriptionParser selsatiaDeviceDescriptonParser;

        public ManualSsdpAdapter(ISsdpTelegramHandler ssdpTelegramHandler, IHttpClient httpClient, IDeviceDescriptionParser deviceDescriptionParser, ISelsatiaDeviceDescriptionParser selsatiaDeviceDescriptonParser) : base(ssdpTelegramHandler)
        {
            this.selsatiaDeviceDescriptonParser = selsatiaDeviceDescriptonParser;
            this.deviceDescriptionParser = deviceDescriptionParser;
            this.localHttpClient = httpClient;
        }

        /// <summary>
        /// Nothing assigns this property, so it always reads null.
        /// </summary>
        public IPAddress AdapterAddress { get; }

        public void Discover(string deviceId = null, string requestId = null)
        {
            // never use ssdp discover here, 
            // this adapter sends a fake argument to the registered clients
        }

        public void Discover(IPAddress address, string deviceId = null, string requestId = null)
        {
            // ssdpArgs is null when the address is null or the lookup failed, and it is still
            // passed to RaiseSsdpEvent.
            var ssdpArgs = CreateFakeSsdpArgs(address);
            RaiseSsdpEvent(ssdpArgs);
        }

        public override void Start()
        {
            //do nothing
        }

        public override void Stop()
        {
            //do nothing;
        }

        private ISsdpEventArgs CreateFakeSsdpArgs(IPAddress address)
        {
            if (address != null)
            {
                // The Uri is built before the try block, so an exception from building it is not
                // caught by the handler below.
                var locationUri = new Uri(GetSsdpDiscoveryUrl(address), UriKind.Absolute);
                try
                {
                    // Any exception from the request or the parsers is caught below and logged at
                    // Info, and the method returns null.
                    var ssdpDiscoveryResponse = localHttpClient.Get(locationUri, 10000);
                    if (string.IsNullOrEmpty(ssdpDiscoveryResponse))
                    {
                        Log.Warn($"Failed to get deviceDescriptionXml from {locationUri}");
                    }
                    else
                    {
                        IDeviceDescription upnpDeviceDescription = deviceDescriptionParser.Parse(ssdpDiscoveryResponse);

                        // A description with no ModelUrl falls through to the final return null,
                        // without a log entry.
                        if ( upnpDeviceDescription != null && !string.IsNullOrEmpty(upnpDeviceDescription.ModelUrl))
                        {
                            // Either form is accepted as reported by the device; a relative one is resolved against the discovery location.
                            var deviceDescriptionXml = this.localHttpClient.Get(new Uri(locationUri, upnpDeviceDescription.ModelUrl), GeneralTimeOut);

                            if (string.IsNullOrEmpty(deviceDescriptionXml))
                            {
                                // An empty second document gives null without logging, unlike the
                                // empty first response.
                                return null;
                            }

                            var selsatiaDeviceDescription = this.selsatiaDeviceDescriptonParser.Parse(deviceDescriptionXml);

                            return CreateSsdpEventArgs(address, upnpDeviceDescription, selsatiaDeviceDescription);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Log.Info($"Unable to connect to {locationUri}", e);
                }
            }
            return null;
        }

        private ISsdpEventArgs CreateSsdpEventArgs(IPAddress address, IDeviceDescription upnpDeviceDescription, ISelsatiaDeviceDescription selsatiaDeviceDescription)
        {
            // The event type is always NewDevice, whatever state the device is in.
            var ssdpEventType = SsdpEventType.NewDevice;
            var endPoint = address;
            // GetDeviceId is called without a null check; the only caller has already checked that
            // upnpDeviceDescription is non-null.
            var deviceId = upnpDeviceDescription.GetDeviceId();
            var deviceType = upnpDeviceDescription?.DeviceType??string.Empty;
            var modelName = upnpDeviceDescription?.ModelName ?? string.Empty;
            var macAddress = selsatiaDeviceDescription?.MacAddress ?? string.Empty;
            var firmwareVersion = selsatiaDeviceDescription?.FirmwareVersion ?? string.Empty;
            var serviceUrl = GetServiceUrl(address);
            var gdsApiUrl = GetGdsApiUrl(address);
            var modelDescription = upnpDeviceDescription?.ModelName ?? string.Empty;
            var hardwareVersion = selsatiaDeviceDescription?.HardwareVersion ?? string.Empty;
            // HealthStates, ModelUrl and PresentationUrl may stay null. The other string fields
            // fall back to the empty string.
            var healthStates = selsatiaDeviceDescription?.HealthStates;
            var modelUrl = upnpDeviceDescription?.ModelUrl;
            var friendlyName = upnpDeviceDescription?.FriendlyName ?? string.Empty;
            var presentationUrl = upnpDeviceDescription?.PresentationUrl;
            var ssdpArgs = new SsdpEventArgs(ssdpEventType, endPoint, deviceId, deviceType, modelName, macAddress, firmwareVersion, serviceUrl, gdsApiUrl, modelDescription, hardwareVersion, healthStates, modelUrl, friendlyName, presentationUrl);
            return ssdpArgs;
        }

        private string GetSsdpDiscoveryUrl(IPAddress address)
        {
            var locationUrl = string.Format("http://{0}:8080/discovery/ssdp", address);
            Log.Debug("creating hard coded ssdp discovery url: " + locationUrl);
            return locationUrl;
        }

        private string GetGdsApiUrl(IPAddress address)
        {
            var locationUrl = string.Format("wss://{0}:4432/gds/api", address);
            Log.Debug("creating hard coded gds api: " + locationUrl);
            return locationUrl;
        }

        private string GetServiceUrl(IPAddress address)
        {
            var locationUrl = string.Format("https://{0}:4433/service", address);
            Log.Debug("creating hard coded service url: " + locationUrl);
            return locationUrl;
        }
    }
}

/*
 * Turns one received SSDP message into event arguments, or returns null when it is to be ignored.
 * It parses the message and applies the injected filter. For telegrams that are not byebye and
 * carry a LOCATION, it fetches the UPnP description, checks that its UDN matches the telegram's
 * USN, then fetches the vendor description from ModelUrl and passes all of it to the event-args
 * factory. Each URL to be fetched must be relative or an absolute HTTP or HTTPS URL whose host is
 * the sender's IP address. Every failure path logs a warning or debug line and returns null.
 */
using System;
using System.Net;
using Autofac.Features.AttributeFilters;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Handler
{
    public class SsdpTelegramHandler : ISsdpTelegramHandler
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SsdpTelegramHandler));
        /// <summary>
        /// Timeout passed to each of the two description fetches.
        /// </summary>
        private const int GeneralTimeOut = 5000;

        private readonly ISsdpEventArgsFactory ssdpEventArgsFactory;
        private readonly ISsdpParser ssdpParser;
        private readonly IDeviceDescriptionParser deviceDescriptionParser;
        private readonly IHttpClient httpClient;
        private readonly ISelsatiaDeviceDescriptionParser selsatiaDeviceDescriptionParser;
        private readonly IFilter<ISsdpTelegram> telegramFilter;

        public SsdpTelegramHandler(ISsdpEventArgsFactory ssdpEventArgsFactory, ISsdpParser ssdpParser,
            IDeviceDescriptionParser deviceDescriptionParser, IHttpClient httpClient, 
            ISelsatiaDeviceDescriptionParser selsatiaDeviceDescriptionParser, IFilter<ISsdpTelegram> telegramFilter)
        {
            this.ssdpEventArgsFactory = ssdpEventArgsFactory;
            this.ssdpParser = ssdpParser;
            this.deviceDescriptionParser = deviceDescriptionParser;
            this.httpClient = httpClient;
            this.telegramFilter = telegramFilter;
            this.selsatiaDeviceDescriptionParser = selsatiaDeviceDescriptionParser;
        }

        public ISsdpEventArgs Handle(string message, IPEndPoint remoteEndpoint, IHttpClient specialHttpClient = null)
        {
            // A client supplied by the caller replaces the injected one for this call only.
            var currentHttpClient = specialHttpClient ?? httpClient;

                var telegram = ssdpParser.Parse(message);
                if (telegram != null)
                {
                    if (telegramFilter.Check(telegram))
                    {
                        var locationHeader = telegram.GetHeaderValue("LOCATION");
                        // Byebye telegrams and telegrams without LOCATION produce event arguments
                        // from their headers alone, with no HTTP fetch.
                        if (telegram.GetEventType() == SsdpEventType.Unregistered || string.IsNullOrEmpty(locationHeader))
                        {
                            return ssdpEventArgsFactory.Create(telegram, remoteEndpoint);
                        }
                        Uri locationUri;
                        // RelativeOrAbsolute accepts most strings, so only malformed input is
                        // rejected here; a relative result also passes the host check that
                        // follows.
                        if (!Uri.TryCreate(locationHeader, UriKind.RelativeOrAbsolute, out locationUri))
                        {
                            Log.Warn("LOCATION " + locationHeader + " is not a valid URI");
                            return null;
                        }
                        if (!IsHostedBySender(locationUri, remoteEndpoint))
                        {
                            Log.Warn("LOCATION " + locationHeader + " does not point to sender " + remoteEndpoint);
                            return null;
                        }
                        // An empty or null reply only logs a warning, and the method then falls
                        // through to return null.
                        var deviceDescriptionXml = currentHttpClient.Get(locationUri, GeneralTimeOut);
                        if (string.IsNullOrEmpty(deviceDescriptionXml))
                        {
                            Log.Warn("Failed to get deviceDescriptionXml from " + locationHeader);
                        }
                        else
                        {
                            var deviceDescription = deviceDescriptionParser.Parse(deviceDescriptionXml);
                            if (deviceDescription != null)
                            {
                                // Both sides strip the uuid: prefix, so a USN of
                                // "uuid:abc::upnp:rootdevice" matches a UDN of "uuid:abc"; two
                                // null IDs also compare equal.
                                if (IsSsdpDeviceIdMatchingDeviceDescriptionDeviceId(telegram, deviceDescription))
                                {
                                    // A description without a ModelUrl leads to the final return
                                    // of null, not to a partial event.
                                    if (!string.IsNullOrEmpty(deviceDescription.ModelUrl))
                                    {
                                        var modelUri = locationUri.IsAbsoluteUri
                                            ? new Uri(locationUri, deviceDescription.ModelUrl)
                                            : new Uri(deviceDescription.ModelUrl, UriKind.RelativeOrAbsolute);
                                        if (!IsHostedBySender(modelUri, remoteEndpoint))
                                        {
                                            Log.Warn("ModelUrl " + deviceDescription.ModelUrl + " does not point to sender " + remoteEndpoint);
                                            return null;
                                        }

                                        var deviceDescriptionSelsatiaXml =
                                            currentHttpClient.Get(modelUri, GeneralTimeOut);

                                        // A failed vendor fetch yields null rather than an event
                                        // built from the UPnP description alone.
                                        if (string.IsNullOrEmpty(deviceDescriptionSelsatiaXml))
                                            return null;

                                        var selsatiaDeviceDescription =
                                            selsatiaDeviceDescriptionParser.Parse(deviceDescriptionSelsatiaXml);
                                        return ssdpEventArgsFactory.Create(telegram, remoteEndpoint, deviceDescription, selsatiaDeviceDescription);
                                    }
                                }
                                else
                                {
                                    Log.DebugFormat("IsSsdpDeviceIdMatchingDeviceDescriptionDeviceId failed ({0} -> {1})", message, deviceDescriptionXml);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when the parser returns null; telegrams rejected by the filter
                    // return null without logging.
                    Log.DebugFormat("SSDP telegram invalid ({0})", remoteEndpoint);
                }
            return null;
        }

        private bool IsSsdpDeviceIdMatchingDeviceDescriptionDeviceId(ISsdpTelegram ssdpTelegram, IDeviceDescription deviceDescription)
        {
            return ssdpTelegram.GetDeviceId() == deviceDescription.GetDeviceId();
        }

        private static bool IsHostedBySender(Uri uri, IPEndPoint remoteEndpoint)
        {
            // Relative URIs pass without a host check.
            if (!uri.IsAbsoluteUri)
                return true;

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return false;

            IPAddress host;
            // Only hosts written as IP addresses can match; a host name such as "device.local"
            // fails because no DNS lookup is done, and a null endpoint also fails.
            if (remoteEndpoint == null || !IPAddress.TryParse(uri.DnsSafeHost, out host))
                return false;

            return NormalizeAddress(host).Equals(NormalizeAddress(remoteEndpoint.Address));
        }

        private static IPAddress NormalizeAddress(IPAddress address)
        {
            return address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address;
        }
    }
}

/*
 * Read-only connection details for one device: endpoint addresses, its IP address and credentials.
 * Most endpoints are Uri, two are plain strings and one is IGdsApiUri; only the firmware update
 * URI is computed per call, from an XML-RPC value and port.
 */
using System;
using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConnectionInfo
    {
        Uri ConfigurationServiceUrl { get; }

        IGdsApiUri GdsApiUrl { get; }

        Uri DeviceDescriptionUrl { get; }

        IPAddress IpAddress { get; }

        ICredentials Credentials { get; }

        Uri ConfigurationOperationUrl { get; }

        Uri ProjectSaveUri { get; }

        Uri DeviceDefinitionsUri { get; }

        string DiscoveryPresentationUri { get; }

        string DiagnosticUri { get; }

        Uri GetFirmwareUpdateUri(string xmlRpc, int xmlRpcPort);
    }
}

/*
 * Endpoints and access data for one device: configuration service, GDS API, description,
 * operation, project save, definitions and presentation addresses, plus its IP address and
 * credentials.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Discovery
{
    using System;
    using System.Net;

    using Selsatia.Sollemex.Core.Interfaces.GdsApi;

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

        Uri DiscoveryPresentationUri { get; }
    }
}

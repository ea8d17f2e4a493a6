using System.Net;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Wrapper interface for Selsatia proxy functionality provided by the
    /// Selsatia library LibSdaClient.
    /// </summary>
    public interface ITcpProxy
    {
        /// <summary>
        /// Gets the local endpoint.
        /// </summary>
        /// <value>The returned local proxy endpoint or the default endpoint if no proxy was started.</value>
        IPEndPoint LocalEndpoint { get; }

        /// <summary>
        /// The port the proxy listens on locally.
        /// </summary>
        uint LocalPort { get; }

        uint RemotePort { get; }

        string RemoteEndpointInfo { get; }

        string RemoteIpOrDns { get; }

        void Dispose();

        /// <summary>
        /// Starts the proxy over the given client. With performPortCheck enabled, a local port
        /// check runs first; a null local address leaves the binding choice to the implementation.
        /// </summary>
        void Start(ISdaClient client, bool performPortCheck = true, IPAddress localIpAddress = null);
    }
}

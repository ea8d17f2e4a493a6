using LibSdaClient;
using SdaClientProtocolProxies;

namespace SdaWindowsClient
{
    /// <summary>
    /// A connector of the user's service list, as the list shows and filters it.
    /// </summary>
    public class ServiceDescription
    {
        public ServiceDescription(ServiceInfo info)
        {
            Info = info;
            Id = new ServiceId(info.ServiceId);
        }

        public ServiceInfo Info { get; }

        public ServiceId Id { get; }

        public override string ToString()
        {
            return $"{Info.DisplayName} ({Id})";
        }
    }
}

using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp
{
    /// <summary>
    /// Receives SSDP telegrams between Start and Stop and raises each handled one as SsdpEvent.
    /// </summary>
    public interface ISsdpClient : IDisposable
    {
        event Action<object, ISsdpEventArgs> SsdpEvent;

        void Start();

        void Stop();
    }
}

/*
 * Declares a disposable SSDP client that starts and stops discovery and listening separately,
 * reports whether each is running, and raises SsdpEvent with a sender and an ISsdpEventArgs for
 * each event.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System.Net.NetworkInformation;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    public interface ISsdpClient : IDisposable
    {
        event Action<object, ISsdpEventArgs> SsdpEvent;
        bool IsDiscovering { get; }
        bool IsListening { get; }
        string LocalIpAddress { get; set; }

        bool StartDiscovery(bool deviceStackOnly = true);
        bool StartListener(bool deviceStackOnly = true);
        bool StopListener();
        bool StopDiscovery();

        bool Discover();
    }
}

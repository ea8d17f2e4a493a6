/*
 * Keeps a set of network adapters and raises add and remove events; polling starts on request,
 * optionally with a supplied timer.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter
{
    public interface INetworkAdapterProvider : IDisposable
    {
        event Action<INetworkAdapter> AddEvent;
        event Action<INetworkAdapter> RemoveEvent;

        IEnumerable<INetworkAdapter> Adapters { get; }

        void StartAdapterPolling(Timer pollingTimer = null);
    }
}

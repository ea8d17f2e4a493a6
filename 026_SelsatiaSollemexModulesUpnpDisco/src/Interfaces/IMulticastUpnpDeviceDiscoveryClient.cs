/*
 * Discovery client contract that adds an explicit search trigger and disposal.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    public interface IMulticastUpnpDeviceDiscoveryClient : IDeviceDiscoveryClient, IDisposable
    {
        void SendSearch();
    }
}

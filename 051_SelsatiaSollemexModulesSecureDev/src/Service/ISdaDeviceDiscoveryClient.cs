/*
 * Disposable discovery client contract that adds a Connect taking user name, password and URI, a
 * Start aimed at one address, a connection flag, a settable State text and KNX enabling.
 */
using System;
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public interface ISdaDeviceDiscoveryClient : IDeviceDiscoveryClient, IDisposable
    {
        void Connect(string userName, string password, string uri);
        void Start(IPAddress target);
        bool IsConnected { get; }
        string State { get; set; }
        void EnableKNX();
    }
}

/*
 * Event data telling whether a discovered device is online or offline.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class StateEventEventArgs : EventArgs
    {
        public StateEventEventArgs(IDiscoveredDeviceModel device, bool online)
        {
            Device = device;
            Online = online;
        }

        public IDiscoveredDeviceModel Device { get; private set; }

        public bool Online { get; private set; }
    }
}

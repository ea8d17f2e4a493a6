/*
 * Event data carrying one update kind (ready, connection lost or sub-device configuration change)
 * that stays settable after construction.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
    public class ConnectionUpdateEventArgs
    {
        public ConnectionUpdateEventArgs(UpdateEnum value)
        {
            Type = value;
        }

        public enum UpdateEnum
        {
            Ready = 0,
            ConnectionLost = 1,
            SubDeviceConfigurationChanged = 2,
        }

        public UpdateEnum Type { get; set; }
    }
}

using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Contract of DeviceCredentialsObserver.
    /// </summary>
    internal interface IDeviceCredentialsObserver
    {
        WeakEventListenerCollection WeakEventListenerCollection { get; }
        void Dispose();
    }
}

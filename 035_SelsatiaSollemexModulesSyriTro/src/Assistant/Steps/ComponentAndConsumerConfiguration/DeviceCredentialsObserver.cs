/*
 * Calls the supplied callback whenever a physical device's credentials content changes. The
 * property observer is registered with this instance, which holds a weak listener collection, and
 * Dispose clears that collection.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal class DeviceCredentialsObserver : IDeviceCredentialsObserver
    {
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public DeviceCredentialsObserver(IPhysicalDeviceModel physicalDevice, Action onChanged)
        {
            // The callback ignores the new value, so callers only learn that a change happened.
            PropertyObserverFactory.CreateStatic(physicalDevice, () => physicalDevice.DeviceCredentialsContent, _ => onChanged.Invoke())
                                   .Register(this);
        }

        public void Dispose()
        {
            WeakEventListenerCollection.Clear();
        }
    }
}

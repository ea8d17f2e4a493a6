using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Watches a device's credentials for the assistant's configuration step.
    /// </summary>
    internal interface IDeviceCredentialsObserver : IConfigurationItemObserver, IWeakEventListenerHost
    {
    }
}

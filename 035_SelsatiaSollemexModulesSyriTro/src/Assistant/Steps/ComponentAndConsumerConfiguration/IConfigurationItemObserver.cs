using System;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Watches one configuration item of the assistant's configuration step and calls back on a change until disposed.
    /// </summary>
    internal interface IConfigurationItemObserver : IDisposable
    {
    }
}

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// finds all relevant channels of given model and registers onChange action with it.
    /// if channels of interest change, invoked the given 'onChanged'
    /// </summary>
    internal interface IComponentConnectionsObserver : IConfigurationItemObserver
    {
    }
}

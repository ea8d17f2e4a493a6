namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Provides the next child of the building zoom.
    /// </summary>
    public interface INextComponentProvider
    {
        IServiceObject GetNext(IIdObject currentLocation, IIdObject selectedItemId);
    }
}

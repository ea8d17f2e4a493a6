using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    /// <summary>
    /// A collection of the service was reset; its content is read again.
    /// </summary>
    public interface IServiceChangeCollectionResetEvent : IServiceChangeEvent
    {
    }
}

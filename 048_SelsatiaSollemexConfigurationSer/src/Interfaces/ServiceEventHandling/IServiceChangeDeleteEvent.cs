using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    /// <summary>
    /// An entity was deleted from a collection of the service.
    /// </summary>
    public interface IServiceChangeDeleteEvent : IServiceChangeEntityEvent
    {
    }
}

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    /// <summary>
    /// An entity was added to a collection of the service.
    /// </summary>
    public interface IServiceChangeAddEvent : IServiceChangeEntityEvent
    {
    }
}

/*
 * Extends a service change event with the id of the affected service object.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    public interface IServiceChangeEntityEvent : IServiceChangeEvent
    {
        IIdObject ServiceObjectId { get; }
    }
}

/*
 * Extends the entity change event with an ETag and a settable ForceUpdate flag.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    public interface IServiceChangeUpdateEvent : IServiceChangeEntityEvent
    {
        string Etag { get; }
        bool ForceUpdate { get; set; }
    }
}

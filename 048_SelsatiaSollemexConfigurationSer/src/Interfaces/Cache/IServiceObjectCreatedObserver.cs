/*
 * Contract for an observer that receives a service object through Notify.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache
{
    public interface IServiceObjectCreatedObserver
    {
        void Notify(IServiceObject serviceObject);
    }
}

/*
 * Contract for raising the before and after notifications for a source service object.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IServiceOperationManager
    {
        void RaiseBefore(IServiceObject source);
        void RaiseAfter(IServiceObject source);
    }
}

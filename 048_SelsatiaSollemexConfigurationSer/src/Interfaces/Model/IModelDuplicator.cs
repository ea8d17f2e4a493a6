/*
 * Contract returning a service object built from a source with a new id.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    public interface IModelDuplicator
    {
        IServiceObject Execute(IServiceObject source, IIdObject newId);
    }
}

/*
 * Contract that creates a location from a template model under a parent, using the given
 * repository, and returns it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Core.Interfaces.Buildings
{
    public interface ILocationService
    {
        ILocationModel CreateLocation(ILocationModel modelTemplate, ILocationModel parent, IRepository repository);
    }
}

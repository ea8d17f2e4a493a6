/*
 * Answers yes or no for a given entity type category.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model
{
    public interface IConcreteModelAvailability
    {
        bool GetAvailability(EntityType category);
    }
}

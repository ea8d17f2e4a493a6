/*
 * Declares a test of whether the entity with the given key is going to be created.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IEntityCreationService
    {
        bool EntityIsGoingToBeCreated(IKey key);
    }
}

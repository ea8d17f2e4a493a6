/*
 * Walks a location hierarchy: it gives the child locations and child associations of a location, a
 * neighbour association or neighbour location relative to the current level, and a child's parent
 * location.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    internal interface IOrderedCollectionProvider
    {
        IEnumerable<ILocationModel> GetChildLocations(ILocationModel location);

        IEnumerable<IServiceObject> GetChildAssociations(ILocationModel location);

        IServiceObject GetNeighborAssociation(ILocationModel currentLevel, IServiceObject child);

        ILocationModel GetNeighborLocation(ILocationModel currentLevel);

        ILocationModel GetParentLocation(ILocationModel child);
    }
}

using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    public static partial class VisibleBuildingItemsCollection
    {
        /// <summary>
        /// The child collections of a location that are shown in it: its sub locations. A computed
        /// property, as the initializers of the other part read it.
        /// </summary>
        private static IEnumerable<(QualifiedName ModelUrn, System.Type ModelType)> VisibleModels => new[]
        {
            (QualifiedName.Location, typeof(ILocationModel))
        };
    }
}

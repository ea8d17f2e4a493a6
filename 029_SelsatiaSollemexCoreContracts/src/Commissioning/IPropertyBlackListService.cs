/*
 * Lists property names to leave out: system data for each entity type, and properties to ignore.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IPropertyBlackListService
    {
        IEnumerable<string> GetSystemData(EntityType category);
        IEnumerable<string> GetPropertiesToIgnore();
    }
}

/*
 * Public contract that yields, for one IKey, two string sequences of prioritized properties: one
 * for Gds and one for Obvobex.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    public interface IPrioritizedXPathService
    {
        IEnumerable<string> GetGdsPrioritizedProperties(IKey key);

        // ReSharper disable once InconsistentNaming
        IEnumerable<string> GetObvobexPrioritizedProperties(IKey key);
    }
}

using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IEntryPatcher
    {
        /// <summary>
        /// Replaces the prioritized data at the given paths of the gds entry with obvobex data.
        /// </summary>
        void Replace(IEntry gds, IEntry obvobex, IEnumerable<string> pathsToPrioritizedData);
    }
}

using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    /// <summary>
    /// Splits one entry's XML into user data, system data and prioritized paths for each side.
    /// </summary>
    interface IXPathService
    {
        // ReSharper disable once InconsistentNaming
        IEnumerable<string> GetObvobexUserData(IEntry xmlEntry);

        // ReSharper disable once InconsistentNaming
        IEnumerable<string> GetObvobexPrioritized(IEntry xmlEntry);

        // ReSharper disable once InconsistentNaming
        IEnumerable<string> GetObvobexSystemData(IEntry xmlEntry);
        /// <summary>
        /// The device side offers only prioritized paths, while the other side also separates user
        /// and system data.
        /// </summary>
        IEnumerable<string> GetGdsPrioritized(IEntry xmlEntry);
    }
}

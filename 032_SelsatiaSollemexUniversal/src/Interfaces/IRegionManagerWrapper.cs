using System.Collections.Generic;
using Prism.Regions;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// The program's region manager, through which the modules register their views.
    /// </summary>
    public interface IRegionManagerWrapper : IRegionManager
    {
        /// <summary>
        /// The active views of type T in the named region.
        /// </summary>
        IEnumerable<T> GetActiveViews<T>(string regionName);
    }
}

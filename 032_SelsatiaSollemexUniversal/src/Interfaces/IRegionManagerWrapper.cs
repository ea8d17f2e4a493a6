using Prism.Regions;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// The program's region manager, through which the modules register their views.
    /// </summary>
    public interface IRegionManagerWrapper : IRegionManager
    {
    }
}

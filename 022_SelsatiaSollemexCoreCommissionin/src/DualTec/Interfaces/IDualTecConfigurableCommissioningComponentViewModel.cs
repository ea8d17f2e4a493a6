using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    /// <summary>
    /// A configurable component of a DualTec device in the commissioning list.
    /// </summary>
    public interface IDualTecConfigurableCommissioningComponentViewModel : IConfigurableCommissioningComponentViewModel
    {
    }
}

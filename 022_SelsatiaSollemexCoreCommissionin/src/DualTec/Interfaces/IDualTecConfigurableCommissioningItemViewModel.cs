using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    /// <summary>
    /// The commissioning row of a DualTec device.
    /// </summary>
    public interface IDualTecConfigurableCommissioningItemViewModel : IConfigurableCommissioningItemViewModel
    {
    }
}

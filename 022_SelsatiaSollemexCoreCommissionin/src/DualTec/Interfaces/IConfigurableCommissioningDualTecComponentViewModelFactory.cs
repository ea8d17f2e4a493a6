using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces
{
    /// <summary>
    /// Creates the component view models of a DualTec device.
    /// </summary>
    internal interface IConfigurableCommissioningDualTecComponentViewModelFactory : IConfigurableCommissioningComponentViewModelFactory
    {
    }
}

/*
 * Builds the parameter view models for one physical device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Device;
  using System.Collections.Generic;

  public interface IDeviceParameterViewModelFactory
  {
    ICollection<IParameterViewModel> Create(IPhysicalDeviceModel physicalDeviceModel);
  }
}

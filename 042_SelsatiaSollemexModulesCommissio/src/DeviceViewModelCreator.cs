using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.Commissioning
{
  /// <summary>
  /// Used to create <see cref="IDeviceViewModel"/> from a <see cref="ICommissioningItemModel"/>.
  /// </summary>
  public class DeviceViewModelCreator : IViewModelCreator<ICommissioningItemModel, IDeviceViewModel>
  {
    /// <summary>
    /// Device view models come from this creator; the commissioning wrapper only contributes its
    /// Device.
    /// </summary>
    private readonly IViewModelCreator<IDeviceModel, IDeviceViewModel> creator;

    /// <summary>
    /// Default ctor.
    /// </summary>
    /// <param name="creator">Used to create the device view model from a device model.</param>
    public DeviceViewModelCreator(IViewModelCreator<IDeviceModel, IDeviceViewModel> creator)
    {
      this.creator = creator;
    }

    /// <summary>
    /// Creates a <see cref="IDeviceViewModel"/> from a <see cref="ICommissioningItemModel"/>.
    /// </summary>
    /// <param name="model">The model to create the view model from.</param>
    /// <returns>The created view model.</returns>
    public IDeviceViewModel Create(ICommissioningItemModel model)
    {
      // The view model reflects the device alone; commissioning data such as the action and
      // parameters is not part of it.
      return this.creator.Create(model.Device);
    }
  }
}

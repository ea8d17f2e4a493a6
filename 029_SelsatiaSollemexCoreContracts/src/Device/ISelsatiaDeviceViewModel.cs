using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Tile view model of a Selsatia device, as the device module creates it.
    /// </summary>
    public interface ISelsatiaDeviceViewModel : IDeviceViewModel
    {
    }
}

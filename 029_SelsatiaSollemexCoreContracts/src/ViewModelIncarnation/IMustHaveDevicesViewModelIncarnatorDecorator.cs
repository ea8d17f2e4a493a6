/*
 * A view model incarnator decorator, also a WPF weak event listener, that can return a matching
 * physical device model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    public interface IMustHaveDevicesViewModelIncarnatorDecorator<T> : IViewModelIncarnator<T>, System.Windows.IWeakEventListener where T : class
    {
        IPhysicalDeviceModel GetMatchingDevice();
    }
}

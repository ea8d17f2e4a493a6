using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation
{
    /// <summary>
    /// Like the must-have-paired-device decorator, and shows a dialog while the device is offline.
    /// </summary>
    public interface IMustHaveOnlineDeviceViewModelIncarnatorDecorator<T> : IViewModelIncarnator<T> where T : class
    {
    }
}

/*
 * Contract for a handler that is given a device and a commissioning item model and raises
 * TimerFinished when its timer elapses.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.Timers;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceOfflineTimerHandler
    {
        event ElapsedEventHandler TimerFinished;

        void Assign(IDeviceModel device, IDeviceModel commissioningItemModel);
    }
}

/*
 * Single-method contract for registering the service's event subscriptions.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceCommissioningStateService
    {
        void RegisterEvents();
    }
}

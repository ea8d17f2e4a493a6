/*
 * A view lock that callers can explicitly disable and enable.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    internal interface IMultiDeviceCommissioningViewLock : ICommissioningViewLock
    {
        void Disable();
        void Enable();
    }
}

/*
 * Exposes whether a commissioning view lock is currently active.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    internal interface ICommissioningViewLock
    {
        bool Active { get; }
    }
}

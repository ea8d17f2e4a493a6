/*
 * Uses the same flag-and-notify pattern as the critical section, switched by Enable and Disable.
 * It publishes CommissioningViewLockChanged only when Active actually flips.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    using Prism.Events;
    using Universal.Infrastructure;

    internal class MultiDeviceCommissioningViewLock : IMultiDeviceCommissioningViewLock
    {
        private readonly IEventAggregator eventAggregator;

        public MultiDeviceCommissioningViewLock(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        public bool Active { get; private set; }

        public void Disable()
        {
            SetActive(false);
        }

        public void Enable()
        {
            SetActive(true);
        }

        private void SetActive(bool value)
        {
            // The new value is stored before publishing so subscribers see it. Calls do not nest,
            // so one Disable undoes any number of Enables.
            bool changed = Active != value;

            Active = value;

            if (changed)
            {
                eventAggregator.GetEvent<CommissioningViewLockChanged>().Publish();
            }
        }
    }
}

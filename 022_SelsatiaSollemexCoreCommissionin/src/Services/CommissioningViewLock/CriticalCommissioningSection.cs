/*
 * Tracks whether a critical commissioning section has been entered, and publishes
 * CommissioningViewLockChanged whenever that state flips.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    using Prism.Events;
    using Universal.Infrastructure;

    internal class CriticalCommissioningSection : ICriticalCommissioningSection
    {
        private readonly IEventAggregator eventAggregator;
        
        public CriticalCommissioningSection(IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
        }

        public bool Active { get; private set; }
        
        public void Enter()
        {
            SetActive(true);
        }

        public void Leave()
        {
            SetActive(false);
        }

        private void SetActive(bool value)
        {
            // Only a real change publishes, so repeated Enter calls notify once. There is no
            // nesting count, so a single Leave ends the section after any number of Enters. Active
            // is stored before publishing so that subscribers read the new value.
            bool changed = Active != value;

            Active = value;

            if (changed)
            {
                eventAggregator.GetEvent<CommissioningViewLockChanged>().Publish();
            }
        }
    }
}

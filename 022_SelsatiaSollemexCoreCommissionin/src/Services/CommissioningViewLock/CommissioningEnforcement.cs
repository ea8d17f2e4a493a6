/*
 * Combines the injected view locks into a single Active flag. Each CommissioningViewLockChanged
 * event makes it recompute the flag, which is true while at least one lock is active. It keeps no
 * other state.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Commissioning;
    using Prism.Events;
    using log4net;
    using Universal.Infrastructure;
    using Universal.Logging;
    using Universal.Mvvm;

    internal class CommissioningEnforcement : NotifyBindableBase, ICommissioningEnforcement
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningEnforcement));
        private readonly IEnumerable<ICommissioningViewLock> commissioningViewLocks;
        
        public CommissioningEnforcement(IEnumerable<ICommissioningViewLock> commissioningViewLocks, IEventAggregator eventAggregator)
        {
            this.commissioningViewLocks = commissioningViewLocks;
            eventAggregator.GetEvent<CommissioningViewLockChanged>().Subscribe(OnCommissioningViewLockChanged);
            // Logs the current Active value each time PropertyChanged is raised, whichever
            // property it names.
            PropertyChanged += (sender, args) =>
            {
                Log.Debug($"Critical section is active: {Active}");
            };
        }

        /// <summary>
        /// Determines wether the critical section is still opted for locks.
        /// </summary>
        public bool Active
        {
            get => Get<bool>();
            private set => Set(value);
        }
        
        private void OnCommissioningViewLockChanged()
        {
            // Every lock is read again on each notification, so the result does not depend on
            // which lock published. An empty lock collection yields false.
            Active = commissioningViewLocks.Any(commissioningViewLock => commissioningViewLock.Active);
        }
    }
}

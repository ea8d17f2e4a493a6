/*
 * Wraps a commissioning queue handler and switches a multi-device view lock around it. The lock is
 * enabled when an item is enqueued while another item is already being processed. It is disabled
 * when the queue-empty event arrives through the event aggregator. Queue state and enqueueing are
 * otherwise delegated unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    internal class QueueHandlerMultiDeviceCommissioningViewLockDecorator : IQueueHandler
    {
        private readonly IQueueHandler queueHandler;
        private readonly IMultiDeviceCommissioningViewLock multideviceCommissioningViewLock;

        public QueueHandlerMultiDeviceCommissioningViewLockDecorator(
            IQueueHandler queueHandler,
            IEventAggregator eventAggregator,
            IMultiDeviceCommissioningViewLock multideviceCommissioningViewLock)
        {
            this.queueHandler = queueHandler;
            this.multideviceCommissioningViewLock = multideviceCommissioningViewLock;

            // Without this subscription nothing disables the lock. If either the aggregator or the
            // event is null, the lock stays enabled once set.
            eventAggregator?.GetEvent<CommissioningQueueEmptyEvent>()?.Subscribe(OnQueueEmpty);
        }

        public Queue<ICommissioningItemViewModel> QueueItems => queueHandler.QueueItems;

        public ICommissioningItemViewModel CurrentItem => queueHandler.CurrentItem;

        public Task Enqueue(ICommissioningItemViewModel commissioningItem)
        {
            // A non-null current item means a device is already being commissioned, so this
            // enqueue makes a second device wait. The lock is enabled before the item is handed
            // on.
            if (queueHandler.CurrentItem != null)
            {
                multideviceCommissioningViewLock.Enable();
            }

            return queueHandler.Enqueue(commissioningItem);
        }

        private void OnQueueEmpty()
        {
            multideviceCommissioningViewLock.Disable();
        }
    }
}

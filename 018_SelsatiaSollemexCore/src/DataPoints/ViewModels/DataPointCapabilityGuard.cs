/*
 * Fluent guard that runs an action only if a device can take the requested number of new data
 * points, and otherwise shows a dialog. The builder methods only store values. The check itself
 * runs in Dispose, so the guard is meant to be configured and then disposed, for example at the
 * end of a using block. All four values must be set before that.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces;
using System;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public class DataPointCapabilityGuard : IDataPointCapabilityGuard, IDisposable
    {
        private IDeviceModel physicalDevice;
        private int amountOfNewDataPoints;
        private Action action;
        private ICanNotAddRequestedDataPointDialog canNotAddDataPointsDialog;
        private Func<IDeviceModel, IDataPointAggregator> createDataPointAggregator;

        public DataPointCapabilityGuard(Func<IDeviceModel, IDataPointAggregator> createDataPointAggregator)
        {
            this.createDataPointAggregator = createDataPointAggregator;
        }

        /// <summary>
        /// Each builder method returns the same instance so that calls can be chained.
        /// </summary>
        public IDataPointCapabilityGuard For(IDeviceModel physicalDevice)
        {
            this.physicalDevice = physicalDevice;
            return this;
        }

        public IDataPointCapabilityGuard RequestAmountOfDataPoints(int amountOfNewDataPoints)
        {
            this.amountOfNewDataPoints = amountOfNewDataPoints;
            return this;
        }

        public IDataPointCapabilityGuard IfValidDo(System.Action action)
        {
            this.action = action;
            return this;
        }

        public IDataPointCapabilityGuard OnCapabilityExceededShow(ICanNotAddRequestedDataPointDialog canNotAddDataPointsDialog)
        {
            this.canNotAddDataPointsDialog = canNotAddDataPointsDialog;
            return this;
        }

        public void Dispose()
        {
            // A new aggregator is created per check from the stored device, so the check uses the
            // device's current state.
            var aggregator = createDataPointAggregator.Invoke(physicalDevice);
            if (aggregator.CanAddAmountOfDataPoints(amountOfNewDataPoints))
            {
                action.Invoke();
            }
            else
            {
                // The returned task is not awaited, so Dispose returns while the dialog may still
                // be open.
                canNotAddDataPointsDialog.ShowDialogAsync();
            }

            // Clearing the fields makes the guard single-use: a second Dispose throws on the null
            // factory.
            action = null;
            physicalDevice = null;
            canNotAddDataPointsDialog = null;
            amountOfNewDataPoints = Int32.MaxValue;
            createDataPointAggregator = null;
        }
    }
}

/*
 * Checks a device's data point license before new data points are added. The fluent methods store
 * the device, the number of points requested, the action to run and the dialog to show, and each
 * returns the same instance. The check itself runs in Dispose, so it happens when a using block
 * around the guard ends. Dispose then clears every field, including the factory, so one instance
 * serves a single check.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using System;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointCapabilityGuard : Interfaces.IDataPointCapabilityGuard
    {
        private IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory;
        private IPhysicalDeviceModel physicalDevice;
        private int amountOfNewDataPoints;
        private Action action;
        private IDialogBase canNotAddDataPointsDialog;


        public DataPointCapabilityGuard(IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory)
        {
            this.deviceFeatureLicenseServiceFactory = deviceFeatureLicenseServiceFactory;
        }

        public IDataPointCapabilityGuard For(IPhysicalDeviceModel physicalDeviceModel)
        {
            physicalDevice = physicalDeviceModel;
            return this;
        }

        public IDataPointCapabilityGuard RequestAmountOfDataPoints(int amountOfNewDatapoints)
        {
            amountOfNewDataPoints = amountOfNewDatapoints;
            return this;
        }

        public IDataPointCapabilityGuard IfValidDo(Action validAction)
        {
            action = validAction;
            return this;
        }

        public IDataPointCapabilityGuard OnCapabilityExceededShow(IDialogBase canNotAddDatapointsDialog)
        {
            this.canNotAddDataPointsDialog = canNotAddDatapointsDialog;
            return this;
        }

        public void Dispose()
        {
            IDeviceFeatureLicenseService service = deviceFeatureLicenseServiceFactory[physicalDevice, DeviceFeatureLicenseContextType.Datapoints];
            // A null service also leads to the dialog. Example: CurrentCount 8 plus 2 requested is
            // 10, which is within AbsoluteMax 10, so the action runs; 3 requested gives 11, so the
            // dialog is shown.
            if (service != null && service.CurrentCount + amountOfNewDataPoints <= service.AbsoluteMax)
            {
                action.Invoke();
            }
            else
            {
                // The returned task is not awaited, so Dispose returns before the dialog is
                // closed.
                canNotAddDataPointsDialog.ShowDialogAsync();
            }

            // The state is released after the outcome has been chosen, so the stored action and
            // dialog are no longer referenced.
            action = null;
            physicalDevice = null;
            canNotAddDataPointsDialog = null;
            amountOfNewDataPoints = Int32.MaxValue;
            deviceFeatureLicenseServiceFactory = null;
        }
    }
}

/*
 * Builds the device data point list for a physical device. The first injected factory creates a
 * flat list view model from the device, and the second wraps that view model in a
 * DeviceDataPointList control.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.DataPoints.Views;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public class DeviceDataPointViewCandidate : IDataPointViewCandidate
    {
        /// <summary>
        /// These are factory delegates from the container. Each call builds a new object from its
        /// argument, and the view model it produces is externally owned.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IDeviceDataPointFlatListViewModel> createViewModel;
        private readonly Func<IDeviceDataPointFlatListViewModel, DeviceDataPointList> createView;

        public DeviceDataPointViewCandidate(
            Func<IPhysicalDeviceModel, IDeviceDataPointFlatListViewModel> createViewModel,
            Func<IDeviceDataPointFlatListViewModel, DeviceDataPointList> createView)
        {
            this.createViewModel = createViewModel;
            this.createView = createView;
        }

        public bool CanShow(IPhysicalDeviceModel physicalDeviceModel)
        {
            return true;
        }

        public Control Show(IPhysicalDeviceModel physicalDeviceModel)
        {
            if (!this.CanShow(physicalDeviceModel))
            {
                // When the device cannot be shown, an empty ContentControl is returned so callers
                // still receive a non-null control.
                return new ContentControl();
            }

            var viewModel = this.createViewModel(physicalDeviceModel);
            return this.createView(viewModel);
        }
    }
}

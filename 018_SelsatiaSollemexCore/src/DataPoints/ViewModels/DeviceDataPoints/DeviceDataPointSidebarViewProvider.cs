/*
 * Supplies a WPF sidebar for device data points by pointing one shared sidebar view model at each
 * requested point's model and binding a new view to it.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.View;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class DeviceDataPointSidebarViewProvider : IDataPointSidebarViewProvider
    {
        private DeviceDataPointSidebarViewModel sideBarViewModel;

        public DeviceDataPointSidebarViewProvider(IDeviceDataPointSidebarViewModel sideBarViewModel)
        {
            this.sideBarViewModel = sideBarViewModel as DeviceDataPointSidebarViewModel;
        }

        public bool CanProvideView(IDataPointViewModel dataPointViewModel)
        {
            return dataPointViewModel is IDeviceDataPointViewModel;
        }

        public UserControl ProvideSidebarView(IDataPointViewModel dataPointViewModel)
        {
            // Overwrites the previous Model, so views returned earlier and bound to this shared
            // instance switch too; a model that is not an IDeviceDataPointModel becomes null.
            sideBarViewModel.Model = dataPointViewModel.Model as IDeviceDataPointModel;

            return new DeviceDataPointSidebarView()
            {
                DataContext = sideBarViewModel
            };
        }
    }
}

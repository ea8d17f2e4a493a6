/*
 * Supplies the sidebar view for device data points that are not KNX data points. Each request gets
 * a fresh sidebar view model. The view is created on the first request and reused afterward, and
 * later requests only replace its DataContext.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewProviders
{
    using System;
    using System.Windows.Controls;
    using Contracts.DataPoints;
    using Interfaces.DataPoints;
    using Modules.KNXDataPoint.Contracts;
    using ViewModels.DeviceDataPoints;
    using Views;
    using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;

    public class DeviceDataPointSidebarViewProvider : IDataPointSidebarViewProvider
    {
        private readonly Func<IDeviceDataPointSidebarViewModel, DeviceDataPointSidebarView> createSidebarView;
        private readonly Func<IDeviceDataPointViewModel, IDeviceDataPointSidebarViewModel> createSidebarViewModel;
        private DeviceDataPointSidebarView view;

        public DeviceDataPointSidebarViewProvider(Func<IDeviceDataPointSidebarViewModel, DeviceDataPointSidebarView> createSidebarView, Func<IDeviceDataPointViewModel, IDeviceDataPointSidebarViewModel> createSidebarViewModel)
        {
            this.createSidebarView = createSidebarView;
            this.createSidebarViewModel = createSidebarViewModel;
        }

        /// <summary>
        /// A KNX data point view model is also a device data point view model, so it is excluded
        /// explicitly and left to another provider.
        /// </summary>
        public bool CanProvideView(IDataPointViewModel dataPointViewModel) => dataPointViewModel is IDeviceDataPointViewModel &&
                                                                              !(dataPointViewModel is IKnxDataPointViewModel);

        public UserControl ProvideSidebarView(IDataPointViewModel dataPointViewModel)
        {
            // The cast assumes the caller has checked CanProvideView first. Any other view model
            // type fails the cast.
            var viewModel = this.createSidebarViewModel((IDeviceDataPointViewModel)dataPointViewModel);

            // A single view instance is shared. The previously returned control is the same object
            // that now shows the new view model.
            if (view == null)
            {
                this.view = this.createSidebarView(viewModel);
            }
            else
            {
                view.DataContext = viewModel;
            }

            return view;
        }
    }
}

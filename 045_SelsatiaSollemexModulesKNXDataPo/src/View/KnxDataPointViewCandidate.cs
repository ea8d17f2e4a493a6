/*
 * Decides whether a physical device gets the KNX data-point list view, and builds that view.
 * CanShow looks only at the first sub-device the devices provider returns. That sub-device must
 * allow more than zero data points per device and have at least one enabled channel whose type URN
 * matches MustHaveChannelUrn. Show runs the same check, then passes the device to the view-model
 * factory and that view model to the view factory.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
    using System.Windows.Controls;

    public class KnxDataPointViewCandidate : IDataPointViewCandidate
    {
        private const string MustHaveChannelUrn = "de.selsatia.schema.channels.KnxGaChannel";
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IChannelService channelService;
        private readonly Func<IPhysicalDeviceModel, IKnxDataPointListViewModel> createViewModel;
        private readonly Func<IKnxDataPointListViewModel, KnxDataPointList> createView;

        public KnxDataPointViewCandidate(
            IDevicesCollectionProvider devicesCollectionProvider,
            IChannelService channelService,
            Func<IPhysicalDeviceModel, IKnxDataPointListViewModel> createViewModel,
            Func<IKnxDataPointListViewModel, KnxDataPointList> createView)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.channelService = channelService;
            this.createViewModel = createViewModel;
            this.createView = createView;
        }

        public bool CanShow(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Only the first sub-device counts. When there is none, the null-conditional makes the
            // comparison null > 0, which is false, so the method returns false.
            var subDeviceModel = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel).FirstOrDefault();
            if (subDeviceModel?.DeviceConstraints.DeviceStack.DataPointsPerDevice > 0)
            {
                return this.channelService.GetChannels(subDeviceModel).Any(ch => ch.TypeUrn == MustHaveChannelUrn && ch.Enabled);
            }
            return false;
        }

        public Control Show(IPhysicalDeviceModel physicalDeviceModel)
        {
            if (this.CanShow(physicalDeviceModel))
            {
                var knxDataPointListViewModel = this.createViewModel(physicalDeviceModel);
                return this.createView(knxDataPointListViewModel);
            }

            // When the check fails, an empty ContentControl is returned rather than null.
            return new ContentControl();
        }
    }
}

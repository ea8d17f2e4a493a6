/*
 * Decides whether a physical device gets the internal data point list and builds that view.
 * CanShow needs a positive data point count per device on the first sub-device and a channel of
 * type MustHaveChannelUrn on it. Show repeats that check before building the view model and then
 * the view through the injected factories.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
	public class InternalDataPointViewCandidate : IDataPointViewCandidate
	{
		private const string MustHaveChannelUrn = "de.selsatia.schema.channels.VarChannel";
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly IChannelService channelService;
		private readonly Func<IPhysicalDeviceModel, IInternalDataPointListViewModel> createViewModel;
		private readonly Func<IInternalDataPointListViewModel, InternalDataPointList> createView;

		public InternalDataPointViewCandidate(IDevicesCollectionProvider devicesCollectionProvider,
			IChannelService channelService,
			Func<IPhysicalDeviceModel, IInternalDataPointListViewModel> createViewModel,
			Func<IInternalDataPointListViewModel, InternalDataPointList> createView)
		{
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.channelService = channelService;
			this.createViewModel = createViewModel;
			this.createView = createView;
		}

		public bool CanShow(IPhysicalDeviceModel physicalDeviceModel)
		{
			// Only the first sub-device is checked; with none, the null chain plus "?? 0" makes
			// the count zero, so the result is false.
			var physicalSubDevice = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel).FirstOrDefault();
			if ((physicalSubDevice?.DeviceConstraints.DeviceStack.DataPointsPerDevice ?? 0) > 0)
			{
				return this.channelService.GetChannels(physicalSubDevice).Any(ch => ch.TypeUrn == MustHaveChannelUrn);
			}
			return false;
		}

		public Control Show(IPhysicalDeviceModel physicalDeviceModel)
		{
			if (CanShow(physicalDeviceModel))
			{
				IInternalDataPointListViewModel viewModel = this.createViewModel(physicalDeviceModel);
				return this.createView(viewModel);
			}

			// When the check fails, an empty control is returned instead of null.
			return new ContentControl();
		}
	}
}

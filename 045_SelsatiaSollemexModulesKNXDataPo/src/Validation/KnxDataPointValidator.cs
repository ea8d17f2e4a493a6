/*
 * Reports warnings for KNX data points that have no group address at all, or whose operation flags
 * do not match their write address. ValidateInternal walks every physical device, and
 * ValidatePerDevice reads the device's KNX channel and data points from the channel provider. Each
 * warning carries a navigation action that selects the data point and opens the big data point
 * view. The flag checks run only while the "ShowAdditionalDataPointProperties" feature toggle is
 * on.
 */
using Prism.Events;
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Validation
{
    public class KnxDataPointValidator : ValidatorBase, IValidator
    {
        private readonly IViewController viewController;
        private readonly IKnxGaChannelProvider channelProvider;
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly IDataPointContext dataPointContext;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Shared header text used as the source of every message this validator adds.
        /// </summary>
        private readonly string errorSource = Resources.Resources.DatapointsValidatorHeaderName;

        public KnxDataPointValidator(IViewController viewController, IKnxGaChannelProvider channelProvider, IDevicesCollectionProvider devicesProvider,
            IDataPointContext dataPointContext, IEventAggregator eventAggregator)
        {
            this.viewController = viewController;
            this.channelProvider = channelProvider;
            this.devicesProvider = devicesProvider;
            this.dataPointContext = dataPointContext;
            this.eventAggregator = eventAggregator;
        }

        protected override void ValidateInternal()
        {
            // ValidatePerDevice always returns true, so the short-circuiting && never skips a
            // device; findings go through Add, not through the aggregate value.
            devicesProvider.GetAllPhysicalDevices().Aggregate(true, (result, device) => result && ValidatePerDevice(device));
        }

        private bool ValidatePerDevice(IPhysicalDeviceModel device)
        {
            var channel = channelProvider.GetChannel(device);

            // Devices without a KNX channel produce no messages.
            if (channel != null)
            {
                var knxDataPoints = channelProvider.GetDataPointCollection<IKnxDataPointModel>(device);

                foreach (var dataPoint in knxDataPoints)
                {
                    var dataPointName = dataPoint.EntityName;

                    // Check for group address in data point if no group addresses are assigned in data point
                    if (dataPoint.ReadGroupAddress == 0 && dataPoint.WriteGroupAddress == 0)
                    {
                        // if no address is assigned to the group address list either in data point
                        if (dataPoint.ListenerGroupAddressCollection.All(l => l.Value == 0))
                        {
                            // All() is true for an empty listener list, so a point with read and
                            // write at 0 and no listeners gets this warning. The continue skips
                            // the flag checks, since a point without any address has already been
                            // reported.
                            Add(new ValidationMessage(errorSource, ErrorLevel.Warning, string.Format(Properties.Resources.KnxDataPointNoAddressWarning, dataPointName), CreateNavigationRequest(dataPoint)));
                            continue;
                        }
                    }

                    //Check that the WriteFlag is set if the write address is used and vice versa
                    if (FeatureToggle.Instance["ShowAdditionalDataPointProperties"])
                    {
                        // The else-if chain adds at most one flag warning per data point. For
                        // example, write address 5 without the Write flag gives the missing-flag
                        // warning, and write address 0 with the Write flag gives the
                        // missing-address warning.
                        if (dataPoint.WriteGroupAddress != 0 && !dataPoint.OperationFlags.Write)
                        {
                            Add(new ValidationMessage(errorSource, ErrorLevel.Warning, string.Format(Properties.Resources.KnxDataPointNoWriteFlagWarning, dataPointName), CreateNavigationRequest(dataPoint)));
                        }
                        else if (dataPoint.WriteGroupAddress == 0 && dataPoint.OperationFlags.Write)
                        {
                            Add(new ValidationMessage(errorSource, ErrorLevel.Warning, string.Format(Properties.Resources.KnxDataPointNoWriteAddressWarning, dataPointName), CreateNavigationRequest(dataPoint)));
                        }
                        else if (!dataPoint.OperationFlags.Read && !dataPoint.OperationFlags.Write && !dataPoint.OperationFlags.Event)
                        {
                            // This is reached only when the write address and Write flag agree,
                            // for example write 0 with Write off. A point with no read, write or
                            // event flag then gets this warning, even if it has a read address.
                            Add(new ValidationMessage(errorSource, ErrorLevel.Warning, string.Format(Properties.Resources.KnxDataPointNoFlagsWarning, dataPointName), CreateNavigationRequest(dataPoint)));
                        }
                    }
                }
            }

            return true;
        }

        private Action CreateNavigationRequest(IKnxDataPointModel dataPoint)
        {
            // Nothing runs until the returned action is invoked; then this point becomes the
            // single selection, the view opens and a "ProjectCheck" navigation event is published.
            return () =>
            {
                dataPointContext.SetContext(_ => { }, DataPointSelectionType.SingleSet, dataPoint);
                viewController.ShowBigDatapointView();
                eventAggregator.GetEvent<NavigationPerformedEvent>().Publish(new NavigationPerformedEventArgs("ProjectCheck"));
            };
        }
    }
}

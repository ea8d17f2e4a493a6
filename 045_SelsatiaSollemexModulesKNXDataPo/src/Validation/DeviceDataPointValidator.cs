/*
 * Reports a warning for each device data point that has a read or write group address and is
 * marked for KNX integration but has no KNX data type. ValidateInternal walks every physical
 * device, and ValidatePerDevice opens a repository to read the first sub-device's channels and
 * their device data points. Each warning carries a navigation action from CreateNavigationRequest
 * that opens that data point in the big data point view.
 */
using Prism.Events;
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Validation
{
    public class DeviceDataPointValidator : ValidatorBase, IValidator
    {
        private readonly IViewController viewController;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly IDataPointContext dataPointContext;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Shared header text used as the source of every message this validator adds.
        /// </summary>
        private readonly string errorSource = Resources.Resources.DatapointsValidatorHeaderName;

        public DeviceDataPointValidator(IViewController viewController, IRepositoryFactory repositoryFactory,
            IDevicesCollectionProvider devicesProvider, IDataPointContext dataPointContext, IEventAggregator eventAggregator)
        {
            this.viewController = viewController;
            this.repositoryFactory = repositoryFactory;
            this.devicesProvider = devicesProvider;
            this.dataPointContext = dataPointContext;
            this.eventAggregator = eventAggregator;
        }

        protected override void ValidateInternal()
        {
            // The && short-circuits, so a device returning false would stop later devices from
            // being checked; ValidatePerDevice always returns true, so every device is visited and
            // findings reach the base class only through Add.
            devicesProvider.GetAllPhysicalDevices().Aggregate(true, (overallresult, deviceResult) =>
                overallresult && ValidatePerDevice(deviceResult));
        }

        private bool ValidatePerDevice(IPhysicalDeviceModel device)
        {
            // A new repository is created for each device and disposed when that device is done.
            using (var repo = repositoryFactory.CreateRepository())
            {
                // Only the first sub-device is read; First() throws if the device has none.
                var dimensions = repo.GetChildren<ISubDeviceModel>(device, QualifiedName.SubDevices)
                                     .First();

                foreach (var dataPoint in repo.GetChildren<IChannelModel>(dimensions, QualifiedName.Channels)
                    .SelectMany(channel => repo.GetChildren<IDeviceDataPointModel>(channel, QualifiedName.DeviceDataPoints)))
                {
                    // A data point whose read and write addresses are both zero or below is not
                    // checked at all.
                    if ((dataPoint.WriteGroupAddress > 0) || (dataPoint.ReadGroupAddress > 0))
                    {
                        if (dataPoint.KnxIntegration && string.IsNullOrEmpty(dataPoint.DataTypeKnx))
                        {
                            Add(new ValidationMessage(errorSource, ErrorLevel.Warning, string.Format(Properties.Resources.DeviceDatapointKNXDptMissing, dataPoint.EntityName), CreateNavigationRequest(dataPoint)));
                            continue;
                        }
                    }
 
                }
            }

            return true;
        }

        private Action CreateNavigationRequest(IDeviceDataPointModel dataPoint)
        {
            // Nothing runs until the returned action is invoked; then the data point becomes the
            // single selection with a no-op callback, the view opens, and a navigation event
            // tagged "ProjectCheck" is published.
            return () =>
            {
                dataPointContext.SetContext(_ => { }, DataPointSelectionType.SingleSet, dataPoint);
                viewController.ShowBigDatapointView();
                eventAggregator.GetEvent<NavigationPerformedEvent>().Publish(new NavigationPerformedEventArgs("ProjectCheck"));
            };
        }
    }
}

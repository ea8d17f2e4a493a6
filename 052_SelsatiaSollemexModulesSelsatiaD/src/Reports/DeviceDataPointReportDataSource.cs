/*
 * Builds the device data-point report by walking each physical device's sub-devices, their
 * channels and each channel's device data points through one repository. It yields one row for
 * each data point that at least one registered used-by controller marks as in use. A data point
 * reached again through another channel is not reported twice. Dependencies are pulled from the
 * Autofac container through the service locator when the object is built. The remaining properties
 * return resource strings for the report, and the bookmark reuses the header text.
 */
using System.Collections.Generic;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.ServiceLocation;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    /// <summary>
    /// Represents a <see cref="IReportSource"/> implementation for all used device data points.
    /// </summary>
    public class DeviceDataPointReportDataSource : IDeviceDataPointReportDataSource
    {
        /// <summary>
        /// The all devices collection provider.
        /// </summary>
        private readonly IAllDevicesCollectionProvider allDevicesProvider;

        /// <summary>
        /// The repository factory.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The source URN transformer
        /// </summary>
        private readonly IDefinitionsUrnTransformer urnTransformer;

        /// <summary>
        /// Available <see cref="IUsedByController"/> implementation.
        /// </summary>
        private IEnumerable<IUsedByController<IDataPointModel>> usedByControllers;

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="DeviceDataPointReportDataSource"/> instance.
        /// </summary>
        public DeviceDataPointReportDataSource()
        {
            // ServiceLocator.Current must already hold an Autofac component context before this
            // constructor runs, because all four dependencies are resolved here rather than passed
            // in.
            var componentContext = ServiceLocator.Current.GetInstance<Autofac.IComponentContext>();
            this.allDevicesProvider = componentContext.Resolve<IAllDevicesCollectionProvider>();
            this.repositoryFactory = componentContext.Resolve<IRepositoryFactory>();
            this.urnTransformer = componentContext.Resolve<IDefinitionsUrnTransformer>();
            // Resolving an IEnumerable returns every registered controller; with none registered
            // the sequence is empty, Any below is always false, and no data point is ever
            // reported.
            this.usedByControllers = componentContext.Resolve<IEnumerable<IUsedByController<IDataPointModel>>>();
        }

        #endregion

        #region IDeviceDataPointReportDataSource Members

        /// <inheritdoc/>
        public IEnumerable<ReportedDeviceDataPoint> UsedDataPoints
        {
            // The getter is an iterator, so nothing runs until enumeration starts. Each
            // enumeration opens a fresh repository and starts a new duplicate list. The repository
            // is disposed when enumeration completes or the enumerator is disposed early, for
            // example after Any finds a first item.
            get
            {
                // Contains on this list scans it linearly and relies on the data point type's
                // equality, so duplicates are only detected if repeated lookups compare equal.
                ICollection<IDeviceDataPointModel> handledDataPoints = new List<IDeviceDataPointModel>();

                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    // Only physical devices are roots, and the walk descends exactly one level of
                    // sub-devices before reaching channels.
                    foreach (IDeviceModel device in this.allDevicesProvider.GetAllPhysicalDevices())
                    {
                        var subDevices = repository.GetChildCollection<IDeviceModel>(device, QualifiedName.SubDevices);
                        foreach (IDeviceModel deviceModel in subDevices)
                        {
                            var channels = repository.GetChildCollection<IChannelModel>(deviceModel, QualifiedName.Channels);
                            foreach (IChannelModel channel in channels)
                            {
                                var dataPoints = repository.GetChildCollection<IDeviceDataPointModel>(channel, QualifiedName.DeviceDataPoints);
                                foreach (IDeviceDataPointModel dataPoint in dataPoints)
                                {
                                    // Example: a used data point listed under channels A and B is
                                    // yielded from A; at B it is found here and skipped. A data
                                    // point judged unused is never added, so it is checked again
                                    // at each further occurrence.
                                    if (handledDataPoints.Contains(dataPoint))
                                    {
                                        continue;
                                    }

                                    // Any stops at the first controller whose navigation
                                    // information reports a true state, so later controllers are
                                    // not queried for that data point.
                                    if (this.usedByControllers.Any(u => u.GetNavigationInformation(dataPoint).GetState()))
                                    {
                                        handledDataPoints.Add(dataPoint);
                                        // Because the yield sits inside the using block, the
                                        // repository stays open while the caller processes each
                                        // row.
                                        yield return new ReportedDeviceDataPoint(dataPoint, this.urnTransformer);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region IReportSource Members

        /// <inheritdoc/>
        public string SubType
        {
            get { return Resources.ReportingSubType; }
        }

        /// <inheritdoc/>
        public string ValueType
        {
            get { return Resources.ReportingValueType; }
        }

        /// <inheritdoc/>
        public string DataPointType
        {
            get { return Resources.ReportingDatapointType; }
        }

        /// <inheritdoc/>
        public string DatapointName
        {
            get { return Resources.ReportingName; }
        }

        /// <inheritdoc/>
        public string ReportHeader
        {
            get { return Resources.DeviceDataPointReportHeader; }
        }

        /// <inheritdoc/>
        public string Bookmark
        {
            // The bookmark is identical to the header text.
            get { return this.ReportHeader; }
        }

        #endregion
    }
}

/*
 * Builds the rows of a report listing the KNX group-address data points that at least one
 * controller marks as used, and supplies the report's localized captions. The constructor resolves
 * every collaborator from the service locator's Autofac context. UsedDataPoints walks all physical
 * devices, takes each device's data points from the channel provider and lazily yields one row per
 * data point that has not already been reported and is marked as used. The name, column and header
 * texts come from the module's resources.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Microsoft.Practices.ServiceLocation;
using DataPointsResources = Selsatia.Sollemex.Modules.KNXDataPoint.Properties.Resources;
using KnxStyleConverter = Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.IGroupAddressStyleConverter;
using Core_DataPoints = Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Reports
{
    public class KnxGaDataPointReportDataSource : IKnxGaDataPointReportDataSource, IReportSource
    {
        private readonly IKnxGaChannelProvider channelProvider;
        private readonly IAllDevicesCollectionProvider allDevicesProvider;
        private readonly List<IUsedByController<Core_DataPoints.IDataPointModel>> dataPointUsedByControllers;
        private readonly KnxStyleConverter styleConverter;
        private readonly Core_DataPoints.IDefinitionsUrnTransformer definitionsUrnTransformer;

        #region Constructor

        /// <summary>
        /// ServiceLocator.Current must already be set up when this runs, because every dependency
        /// is resolved here, not injected.
        /// </summary>
        public KnxGaDataPointReportDataSource()
        {
            var locator = ServiceLocator.Current.GetInstance<IComponentContext>();
            this.channelProvider = locator.Resolve<IKnxGaChannelProvider>();
            this.allDevicesProvider = locator.Resolve<IAllDevicesCollectionProvider>();
            // The controllers are copied into a list once, so later checks reuse them rather than
            // resolving them again.
            this.dataPointUsedByControllers = locator.Resolve<IEnumerable<IUsedByController<Core_DataPoints.IDataPointModel>>>().ToList();
            this.styleConverter = locator.Resolve<KnxStyleConverter>();
            this.definitionsUrnTransformer = locator.Resolve<Core_DataPoints.IDefinitionsUrnTransformer>();
        }

        #endregion

        public IEnumerable<ReportedUsedKnxGaDataPoint> UsedDataPoints
        {
            get
            {
                ICollection<IKnxDataPointModel> usedDataPoints = new List<IKnxDataPointModel>();
                foreach (var device in this.allDevicesProvider.GetAllPhysicalDevices())
                {
                    // The Where skips data points already reported from an earlier device, so a
                    // data point shared by two devices gives one row.
                    foreach (IKnxDataPointModel dataPointModel in this.channelProvider.GetDataPointCollection(device).Where(m => !usedDataPoints.Contains(m)))
                    {
                        // If no controllers are registered, Any returns false and no rows are
                        // produced.
                        var isUsed = this.dataPointUsedByControllers.Any(c => c.GetNavigationInformation(dataPointModel).GetState());
                        if (!isUsed)
                        {
                            continue;
                        }

                        usedDataPoints.Add(dataPointModel);
                        // Each new enumeration starts over with an empty seen-list and queries the
                        // providers again.
                        yield return new ReportedUsedKnxGaDataPoint(dataPointModel, this.styleConverter, this.definitionsUrnTransformer);
                    }
                }
            }
        }

        #region IReportSource implementation

        public string Name => DataPointsResources.ReportingName;
        public string WriteGa => DataPointsResources.ReportingWriteGa;
        public string ReadGa => DataPointsResources.ReportingReadGa;
        public string DataType => DataPointsResources.ReportingDataType;
        public string DataTypeKnx => DataPointsResources.ReportingDataTypeKnx;
        public string ReportHeader => DataPointsResources.KnxGaDataPointReportHeader;
        /// <summary>
        /// The bookmark uses the same text as the header.
        /// </summary>
        public string Bookmark => ReportHeader;

        #endregion
    }
}

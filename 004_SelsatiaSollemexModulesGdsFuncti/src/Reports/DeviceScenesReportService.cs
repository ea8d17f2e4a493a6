/*
 * Builds the data for a scenes report and registers that report with the reporting system.
 * GetModuleReportInformation hands out one report entry, and its data is built only when the Lazy
 * is first read. At that point CreateData loads all physical devices and opens a functional
 * channel service that stays open while the data is collected. It then passes a header chapter and
 * the per-device data sources to the createReportData factory. The static functions make the
 * localized header texts available to report expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Extensions;
using Telerik.Reporting.Expressions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public class DeviceScenesReportService : IModuleReportService
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceAllDataPointsProvider allDataPointsProvider;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly ISceneSetValueService sceneSetValueService;
        /// <summary>
        /// Factory that combines the report definition, its lazily built data and the report type
        /// into the entry returned to callers.
        /// </summary>
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        /// <summary>
        /// Factory that takes named chapters, keyed by name such as "Header", plus the object
        /// holding the detail data.
        /// </summary>
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;

        #region constructor
        public DeviceScenesReportService(IDevicesCollectionProvider devicesCollectionProvider, 
                                      IDeviceAllDataPointsProvider allDataPointsProvider,
                                      IFunctionalChannelServiceFactory serviceFactory, 
                                      ISceneSetValueService sceneSetValueService, 
                                      Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
                                      Func<IDictionary<string, object>, object, IReportData> createReportData,
                                      IChapterFactory chapterFactory)
        {
            this.devicesCollectionProvider = devicesCollectionProvider; 
            this.allDataPointsProvider = allDataPointsProvider;
            this.serviceFactory = serviceFactory; 
            this.sceneSetValueService = sceneSetValueService;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
        }
        #endregion

        #region expression definition
        /// <summary>
        /// FunctionAttribute lets report expressions call these static methods under the Resources
        /// namespace, so report labels come from ReportingResource and are not fixed in the report
        /// layout.
        /// </summary>
        [FunctionAttribute(
        Category = "ScenesReportHeader",
        Namespace = "Resources",
        Description = "ScenesReportHeader")]
        public static string ScenesReportHeader() => ReportingResource.ScenesHeader;

        [FunctionAttribute(
        Category = "ScenesReportLogicalName",
        Namespace = "Resources",
        Description = "ScenesReportLogicalName")]
        public static string ScenesReportLogicalName() => ReportingResource.ScenesLogicalName;

        [FunctionAttribute(
        Category = "ScenesReportHeaderScene",
        Namespace = "Resources",
        Description = "ScenesReportHeaderScene")]
        public static string ScenesReportHeaderScene() => ReportingResource.ScenesHeaderScene;

        [FunctionAttribute(
        Category = "ScenesReportHeaderProperties",
        Namespace = "Resources",
        Description = "ScenesReportHeaderProperties")]
        public static string ScenesReportHeaderProperties() => ReportingResource.ScenesHeaderProperties;
        #endregion


        #region IModuleReportService implementations

        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            // Wrapping CreateData in a Lazy means that listing the available reports does not
            // query devices. The work happens only when the data is first requested.
            yield return createReport(new DeviceScenesReport(), new Lazy<IReportData>(CreateData), ReportType.Scenes);
        }

        #endregion

        private IReportData CreateData()
        {
            var physicalDevices = devicesCollectionProvider.GetAllPhysicalDevices().ToList();
            // The using block disposes the service only after createReportData returns.
            // CollectReportsPerDevice is evaluated as an argument first, so all collection runs
            // while the service is open.
            using (var service = serviceFactory.Create(null, Array.Empty<string>()))
            {
                return createReportData(
                    new Dictionary<string, object>
                    {
                        { "Header", chapterFactory.CreateText(ReportingResource.ScenesHeader) }
                    },
                    CollectReportsPerDevice(service, physicalDevices)
                );
            }
        }

        private IList<DeviceScenesReportDataSource> CollectReportsPerDevice(IFunctionalChannelService functionalChannelService, IList<IPhysicalDeviceModel> physicalDevices)
        {
            // Data points from every device are gathered before the loop, so each CreateValues
            // call sees all of them and not only those of its own device.
            var allDps = physicalDevices.SelectMany(device => allDataPointsProvider.ReceiveAllDataPoints(device)).ToList();
            IList<DeviceScenesReportDataSource> outputData = new List<DeviceScenesReportDataSource>();
            foreach (var physicalDevice in physicalDevices)
            {
                // Each device may add zero or more data sources, appended in device order. For
                // example, three devices returning 2, 0 and 1 sources give a list of 3 entries.
                sceneSetValueService.CreateValues(functionalChannelService, allDps, physicalDevice)
                                    .ForEach(outputData.Add);
            }

            // The list is empty when there are no physical devices or when no device yields any
            // values.
            return outputData;
        }
    }
}

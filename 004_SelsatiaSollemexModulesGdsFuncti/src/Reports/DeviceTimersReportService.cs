/*
 * Builds the data for the timers report. GetModuleReportInformation returns a single report entry
 * whose data is built lazily on first use. CreateData loads every physical device, opens one
 * functional channel service for the whole run, collects the data points of all devices, and asks
 * every timer channel value service, in Position order, to turn each device into report rows. The
 * static Function methods give the report layout's expressions access to its localized header
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Extensions;
using Telerik.Reporting;
using Telerik.Reporting.Expressions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public class DeviceTimersReportService : IModuleReportService
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceAllDataPointsProvider allDataPointsProvider;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly IEnumerable<ITimerChannelValueService> timerChannelValueServices;
        /// <summary>
        /// Wraps a report layout, its deferred data and its report type into the entry handed to
        /// the reporting module.
        /// </summary>
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        /// <summary>
        /// Builds report data from named values, such as the header chapter, and the row collection
        /// that the report binds to.
        /// </summary>
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;

        public DeviceTimersReportService(
            IDevicesCollectionProvider devicesCollectionProvider,
            IDeviceAllDataPointsProvider allDataPointsProvider,
            IFunctionalChannelServiceFactory serviceFactory,
            IEnumerable<ITimerChannelValueService> timerChannelValueServices,
            Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.allDataPointsProvider = allDataPointsProvider;
            this.serviceFactory = serviceFactory;
            this.timerChannelValueServices = timerChannelValueServices;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
        }

        /// <summary>
        /// The Telerik Function attribute makes these public static methods callable by name from
        /// report expressions, so renaming or removing one breaks the layout that uses it.
        /// </summary>
        [Function(Category = "TimersReportHeader", Namespace = "Resources", Description = "TimersReportHeader")]
        public static string TimersReportHeader()
        {
            return ReportingResource.TimersHeader;
        }

        [Function(Category = "TimersReportLogicalName", Namespace = "Resources", Description = "TimersReportLogicalName")]
        public static string TimersReportLogicalName()
        {
            return ReportingResource.TimersLogicalName;
        }

        [Function(Category = "TimersReportHeaderSwitchingTime", Namespace = "Resources", Description = "TimersReportHeaderSwitchingTime")]
        public static string TimersReportHeaderSwitchingTime()
        {
            return ReportingResource.TimersHeaderSwitchingTime;
        }

        [Function(Category = "TimersReportHeaderProperties", Namespace = "Resources", Description = "TimersReportHeaderProperties")]
        public static string TimersReportHeaderProperties()
        {
            return ReportingResource.TimersHeaderProperties;
        }

        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            // The Lazy wrapper defers CreateData, so listing the available reports queries no
            // devices; the device and channel work runs only when the data is first read.
            yield return this.createReport(new DeviceTimersReport(), new Lazy<IReportData>(() => this.CreateData()), ReportType.Timers);
        }

        private IReportData CreateData()
        {
            // Materialized once because the device list is walked twice: first for the data points
            // and then for the per-device loop.
            IList<IPhysicalDeviceModel> physicalDevices = this.devicesCollectionProvider.GetAllPhysicalDevices().ToList();
            // The channel service is disposed only after createReportData returns, and the row
            // list is fully built inside the block, so no row is produced after disposal.
            using (IFunctionalChannelService functionalChannelService = this.serviceFactory.Create())
            {
                return this.createReportData(
                    new Dictionary<string, object>
                    {
                        { "Header", this.chapterFactory.CreateText(ReportingResource.TimersHeader) }
                    },
                    this.CollectReportsPerDevice(functionalChannelService, physicalDevices));
            }
        }

        private IList<DeviceTimersReportDataSource> CollectReportsPerDevice(IFunctionalChannelService functionalChannelService, IList<IPhysicalDeviceModel> physicalDevices)
        {
            // The combined data points of all devices go to every call, not just those of the
            // current device; with 3 devices of 10 points each, every timer service sees all 30.
            IList<IDataPointModel> allDatapoints = physicalDevices.SelectMany(device => this.allDataPointsProvider.ReceiveAllDataPoints(device)).ToList();
            IList<DeviceTimersReportDataSource> result = new List<DeviceTimersReportDataSource>();
            foreach (IPhysicalDeviceModel physicalDevice in physicalDevices)
            {
                // Rows are appended in device order, and within each device in service order, so
                // the report lists each device's rows together.
                this.CollectReportsPerService(functionalChannelService, physicalDevice, allDatapoints).ForEach(reportSource => result.Add(reportSource));
            }

            return result;
        }

        private IList<DeviceTimersReportDataSource> CollectReportsPerService(IFunctionalChannelService functionalChannelService, IPhysicalDeviceModel physicalDevice, IList<IDataPointModel> allDatapoints)
        {
            IList<DeviceTimersReportDataSource> result = new List<DeviceTimersReportDataSource>();
            // Services run by ascending Position; OrderBy is stable, so services with equal
            // Position keep their injected order.
            foreach (ITimerChannelValueService timerChannelValueService in this.timerChannelValueServices.OrderBy(service => service.Position))
            {
                timerChannelValueService.CreateValues(functionalChannelService, allDatapoints, physicalDevice).ForEach(reportSource => result.Add(reportSource));
            }

            return result;
        }
    }
}

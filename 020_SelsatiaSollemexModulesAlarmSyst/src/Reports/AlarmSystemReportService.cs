/*
 * Registers the alarm-system report with the reporting core and supplies Telerik expression
 * functions used while rendering it. GetModuleReportInformation returns the overview report with
 * lazily built data. GetData gathers every alarm-system data service's data in Order sequence,
 * between a sub-chapter start and close on the chapter factory. GetReportSource is called from
 * report bindings and picks a layout from the runtime types of the items.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlarmSystemReportService : IModuleReportService
    {
        private readonly IEnumerable<IAlarmSystemReportDataService> alarmSystemReportDataServices;
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;

        public AlarmSystemReportService(IEnumerable<IAlarmSystemReportDataService> alarmSystemReportDataServices,
                                        Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
                                        Func<IDictionary<string, object>, object, IReportData> createReportData,
                                        IChapterFactory chapterFactory)
        {
            this.alarmSystemReportDataServices = alarmSystemReportDataServices;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
        }

        /// <summary>
        /// Static so Telerik expressions can call it as Resources.AlarmReportHeader, giving layouts
        /// the localized header.
        /// </summary>
        [Telerik.Reporting.Expressions.Function(Description = "AlarmReportHeader", Category = "AlarmReportHeader", Namespace = "Resources")]
        public static string AlarmReportHeader()
        {
            return ReportingResource.ReportAlarmSystemHeader;
        }

        [Telerik.Reporting.Expressions.Function(Description = "GetReportSource", Category = "GetReportSource", Namespace = "AlarmSystemReportService")]
        public static Telerik.Reporting.ReportSource GetReportSource(object dataObject, string leftHeader, string rightHeader)
        {
            Telerik.Reporting.Report report = null;

            // Null data becomes an empty list, so Any() is false and null is returned; a non-null
            // value that is not IEnumerable<object> makes the cast throw.
            var items = ((IEnumerable<object>)dataObject ?? new object[0]).ToList();

            if (items.Any())
            {
                // Only uniform lists get a report: all chapter-content items give the default
                // report, all sub-chapter items the subgroup report, while a mix yields null.
                if (items.All(me => me is IAlarmSystemChapterContentDataSource))
                {
                    report = new AlarmSystemDefaultReport();
                }
                else if (items.All(me => me is IAlarmSystemSubChapterDataSource))
                {
                    report = new AlarmSystemSubGroupReport();
                }
            }

            if (report != null)
            {
                report.DataSource = dataObject;
                // These names must exist as report parameters or the indexer fails; null headers
                // become empty strings.
                report.ReportParameters["LeftHeader"].Value = leftHeader ?? string.Empty;
                report.ReportParameters["RightHeader"].Value = rightHeader ?? string.Empty;
                return new Telerik.Reporting.InstanceReportSource() { ReportDocument = report };
            }

            return null;
        }

        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            // The Lazy delays GetData until its Value is read, so data services are queried only
            // when the report data is needed.
            yield return createReport(new AlarmSystemOverviewReport(), new Lazy<IReportData>(GetData), ReportType.AlarmSystem);
        }

        private IReportData GetData()
        {
            var reportDataDic = new Dictionary<string, object>
            {
                { "Header", chapterFactory.CreateText(ReportingResource.ReportAlarmSystemHeader) }
            };

            chapterFactory.StartSubChapter();
            // ToArray forces every service call to run before CloseSubChapter; a deferred Select
            // would run after the sub-chapter is closed.
            var data = alarmSystemReportDataServices.OrderBy(ds => ds.Order)
                                                    .Select(service => service.GetReportData())
                                                    .ToArray();
            chapterFactory.CloseSubChapter();

            return createReportData(reportDataDic, data);
        }
    }
}

/*
 * Wraps a report, its lazily supplied data and its section type. GetReport copies each named
 * parameter value into the report's parameters, assigns the data as the data source, and returns
 * the same report instance.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public class ReportInformationEndUserReport : IReportInformationEndUserReport
    {
        private readonly Telerik.Reporting.Report report;
        private readonly Lazy<IReportData> lazyReportData;

        public EndUserSectionReportType ReportType { get; }

        public ReportInformationEndUserReport(Telerik.Reporting.Report report, Lazy<IReportData> lazyReportData, EndUserSectionReportType reportType)
        {
            this.report = report;
            this.lazyReportData = lazyReportData;
            ReportType = reportType;
        }

        /// <summary>
        /// Sets the report parameter values and the datasource and returns the report.
        /// </summary>
        public Telerik.Reporting.Report GetReport()
        {
            // Reading Value here creates the data once. A missing data object or parameter map
            // gives an empty loop.
            var valueReportParameterv = lazyReportData?.Value?.Reportparameter ?? new Dictionary<string, object>();

            foreach (var parameter in valueReportParameterv)
            {
                report.ReportParameters[parameter.Key].Value = parameter.Value;
            }

            // The data source becomes null when the lazy or its value is null.
            report.DataSource = lazyReportData?.Value?.Data;
            return report;
        }
    }
}

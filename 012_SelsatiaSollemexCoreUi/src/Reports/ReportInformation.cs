/*
 * Pairs a Telerik report with lazily loaded data and a report type; GetReport copies each named
 * parameter from the data into the report's parameters, then sets the data as its source.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
   public class ReportInformation : IReportInformation
   {
       private readonly Report report;
       private readonly Lazy<IReportData> lazyReportData;

       public ReportInformation(Report report, Lazy<IReportData> lazyReportData, ReportType reportType)
       {
           this.report = report;
           this.lazyReportData = lazyReportData;
           ReportType = reportType;
       }

       public ReportType ReportType { get; }

       public Report GetReport()
       {
           // Reading Value here runs the lazy data load; a null parameter dictionary leads to no
           // parameter assignments.
           var reportData = lazyReportData?.Value?.Reportparameter;
           foreach (var parameter in reportData ?? new Dictionary<string, object>())
           {
               this.report.ReportParameters[parameter.Key].Value = parameter.Value;
           }

           report.DataSource = lazyReportData.Value.Data;
           return report;
       }
   }
}

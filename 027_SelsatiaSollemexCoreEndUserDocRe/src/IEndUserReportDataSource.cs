/*
 * Pairs a settable project name with a get-only list of Telerik instance report sources.
 */
using System.Collections.Generic;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public interface IEndUserReportDataSource
    {
        string ProjectName { get; set; }
        List<InstanceReportSource> ReportSources { get; }
    }
}

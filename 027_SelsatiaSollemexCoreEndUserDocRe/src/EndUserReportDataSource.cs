using System.Collections.Generic;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    //Must not be internal for Telerik report access
    /// <summary>
    /// Data of the end-user report's main section: the project name and one source per section
    /// added as a subreport.
    /// </summary>
    public class EndUserReportDataSource : IEndUserReportDataSource
    {
        public string ProjectName { get; set; }

        public List<InstanceReportSource> ReportSources { get; } = new List<InstanceReportSource>();
    }
}

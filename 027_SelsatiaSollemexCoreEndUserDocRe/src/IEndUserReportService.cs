/*
 * Wraps a Telerik end-user report: sub-reports are added, an instance report source is created and
 * rendered, and the rendering result is saved as PDF and opened.
 */
using System.Collections.Generic;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public interface IEndUserReportService
    {
        Telerik.Reporting.Report EndUserReport { get; }

        void AddSubReports(IEnumerable<Telerik.Reporting.Report> subReports);
        InstanceReportSource CreateInstanceReportSource();
        RenderingResult RenderReport(InstanceReportSource instanceReportSource);
        EndUserReportSaveToPdfResult SaveAsPdf(RenderingResult result);
        void OpenPdf(string outputFile);
    }
}

/*
 * Renders a Telerik ReportSource to the named format, taking renderer options as a Hashtable.
 */
using System.Collections;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public interface IReportProcessor
    {
        RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo);
    }
}

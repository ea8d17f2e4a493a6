/*
 * Puts Telerik's ReportProcessor behind the IReportProcessor interface, so callers render a report
 * source to a named format through that interface.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using System.Collections;
    using Telerik.Reporting;
    using Telerik.Reporting.Processing;

    /// <inheritdoc />
    public class ReportProcessorWrapper : IReportProcessor
    {
        /// <summary>
        /// Instance of <see cref="ReportProcessor"/>.
        /// </summary>
        private readonly ReportProcessor processorInstance = new ReportProcessor();

        /// <inheritdoc />
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            // Each wrapper owns one ReportProcessor, created with it, and passes every call's
            // arguments to it unchanged.
            return this.processorInstance.RenderReport(format, reportSource, deviceInfo);
        }
    }
}

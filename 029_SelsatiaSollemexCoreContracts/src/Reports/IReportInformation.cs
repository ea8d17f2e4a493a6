namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    using Telerik.Reporting;

    /// <summary>
    /// Decscribes an report
    /// </summary>
    public interface IReportInformation
    {
        /// <summary>
        /// Gets the type of the report.
        /// </summary>
        /// <value>
        /// The type of the report.
        /// </value>
        ReportType ReportType { get; }

        /// <summary>
        /// Gets the report.
        /// </summary>
        /// <returns></returns>
        Report GetReport();
    }
}

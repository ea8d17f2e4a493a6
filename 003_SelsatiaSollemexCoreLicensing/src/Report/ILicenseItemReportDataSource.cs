namespace Selsatia.Sollemex.Core.Licensing.Report
{
    /// <summary>
    /// Available datasource for PDF documents.
    /// </summary>
    public interface ILicenseItemReportDataSource
    {
        /// <summary>
        /// Gets the name of the license.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the author of the license.
        /// </summary>
        string Author { get; }

        /// <summary>
        /// Gets the validity of the license.
        /// </summary>
        string Validity { get; }

        /// <summary>
        /// Gets the status information of the license.
        /// </summary>
        string Status { get; }
    }
}

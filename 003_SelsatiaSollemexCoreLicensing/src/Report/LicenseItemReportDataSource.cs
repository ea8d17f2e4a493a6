namespace Selsatia.Sollemex.Core.Licensing.Report
{
    /// <summary>
    /// Implements the model for a license item data source element in the license report.
    /// </summary>
    public class LicenseItemReportDataSource : ILicenseItemReportDataSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseItemReportDataSource" /> class.
        /// </summary>
        /// <param name="name">Name text.</param>
        /// <param name="author">Author text.</param>
        /// <param name="validity">Validity text.</param>
        /// <param name="status">Status text.</param>
        public LicenseItemReportDataSource(string name, string author, string validity, string status)
        {
            // All four values are stored as display text for the report and are not checked; null
            // is allowed.
            this.Name = name;
            this.Author = author;
            this.Validity = validity;
            this.Status = status;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string Author { get; }

        /// <inheritdoc />
        public string Validity { get; }

        /// <inheritdoc />
        public string Status { get; }
    }
}

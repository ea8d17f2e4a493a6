namespace Selsatia.Sollemex.Core.Licensing.Report
{
    using Selsatia.Sollemex.Core.Licensing.Properties;

    using Telerik.Reporting.Expressions;

    /// <summary>
    /// Localized datas for the report.
    /// </summary>
    public static class ReportLocalizationDatas
    {
        /// <summary>
        /// Returns localized name header.
        /// </summary>
        /// <returns>The name header.</returns>
        [Function(Category = "NameHeader", Namespace = "Resources", Description = "NameHeader")]
        public static string NameHeader()
        {
            // The Function attribute exposes this method to Telerik report expressions under the
            // Resources namespace, so report definitions call it by its method name. Renaming it
            // breaks those expressions even though the code still compiles.
            return ReportingResource.LicenseNameHeader;
        }

        /// <summary>
        /// Returns the localized author header.
        /// </summary>
        /// <returns>The author header.</returns>
        [Function(Category = "AuthorHeader", Namespace = "Resources", Description = "AuthorHeader")]
        public static string AuthorHeader()
        {
            return ReportingResource.LicenseAuthorHeader;
        }

        /// <summary>
        /// Returns the localized validity header.
        /// </summary>
        /// <returns>The validity.</returns>
        [Function(Category = "ValidityHeader", Namespace = "Resources", Description = "ValidityHeader")]
        public static string ValidityHeader()
        {
            // The property name must match the resource key exactly, spelled as it stands, because
            // the generated ReportingResource class exposes one property per key.
            return ReportingResource.LicenseValditiyHeader;
        }

        /// <summary>
        /// Returns the localized status header.
        /// </summary>
        /// <returns>The status.</returns>
        [Function(Category = "StatusHeader", Namespace = "Resources", Description = "StatusHeader")]
        public static string StatusHeader()
        {
            // The value is read when the report is rendered.
            return ReportingResource.LicenseStatusHeader;
        }
    }
}

namespace Selsatia.Sollemex.Core.Licensing.Report
{
    using Selsatia.Sollemex.Core.Contracts.Reports;

    /// <summary>
    /// Factory which provides a report information object, filled with the all license information tables.
    /// </summary>
    public interface ILicensingReportInformationFactory
    {
        /// <summary>
        /// Creates the report information.
        /// </summary>
        /// <returns>The filled <see cref="IReportInformation"/> instance.</returns>
        IReportInformation Create();
    }
}

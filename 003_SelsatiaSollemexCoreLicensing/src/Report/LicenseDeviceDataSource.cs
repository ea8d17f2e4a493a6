using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Licensing.Report
{
    /// <summary>
    /// Implements the model for a device data source element in the license report.
    /// </summary>
    /// <seealso cref="ILicenseDeviceDataSource" />
    public class LicenseDeviceDataSource : ILicenseDeviceDataSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDeviceDataSource" /> class.
        /// </summary>
        /// <param name="groupingHeader">Grouping header text.</param>
        /// <param name="licenseItemsDataSources">The license item data sources.</param>
        public LicenseDeviceDataSource(string groupingHeader, IList<ILicenseItemReportDataSource> licenseItemsDataSources)
        {
            // The item list is kept by reference and not copied.
            this.GroupingHeader = groupingHeader;
            this.LicenseItemsDataSources = licenseItemsDataSources;
        }

        /// <inheritdoc />
        public string GroupingHeader { get; }

        /// <inheritdoc />
        public IList<ILicenseItemReportDataSource> LicenseItemsDataSources { get; }
    }
}

namespace Selsatia.Sollemex.Core.Licensing.Report
{
    using System.Collections.Generic;

    /// <summary>
    /// Data source for license datas from one device.
    /// </summary>
    public interface ILicenseDeviceDataSource
    {
        /// <summary>
        /// Gets the header of the grouping information.
        /// </summary>
        string GroupingHeader { get; }

        /// <summary>
        /// Gets all available daya sources of the device.
        /// </summary>
        IList<ILicenseItemReportDataSource> LicenseItemsDataSources { get; }
    }
}

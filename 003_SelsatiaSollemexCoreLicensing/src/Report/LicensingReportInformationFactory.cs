/*
 * Builds the licenses report for the Telerik Reporting based reporting layer. Create passes a new
 * LicenseReport, a lazily built data object and ReportType.License to the injected createReport
 * delegate, so no license data is read at that point. When the Lazy value is first read, the items
 * of every license information provider are flattened into one sequence. They are grouped by the
 * name of their grouping info, and each group becomes one device data source that holds per-item
 * rows sorted by name. These sources are then wrapped with a localized "Header" entry through the
 * injected createReportData delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Licensing.Properties;

namespace Selsatia.Sollemex.Core.Licensing.Report
{
    /// <summary>
    /// Factory for licensing report used to create licensing report.
    /// </summary>
    /// <seealso cref="ILicensingReportInformationFactory" />
    public class LicensingReportInformationFactory : ILicensingReportInformationFactory
    {
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;

        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;

        private readonly IEnumerable<ILicenseInformationProvider> licenseInformationProvider;

        private readonly IChapterFactory chapterFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensingReportInformationFactory" /> class.
        /// </summary>
        /// <param name="createReport">Factory function for report information.</param>
        /// <param name="licenseInformationProvider">The license information provider.</param>
        /// <param name="createReportData">Factory function for report data.</param>
        /// <param name="chapterFactory">Factory for chapter.</param>
        public LicensingReportInformationFactory(
            Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            IEnumerable<ILicenseInformationProvider> licenseInformationProvider,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory)
        {
            this.createReport = createReport;
            this.licenseInformationProvider = licenseInformationProvider;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
        }

        /// <inheritdoc />
        public IReportInformation Create()
        {
            // The Lazy wrapper defers CreateLicenseReportData until the report data is first
            // requested, and by default it caches that first result for later reads.
            return
                this.createReport(
                    new LicenseReport(),
                    new Lazy<IReportData>(this.CreateLicenseReportData),
                    ReportType.License);
        }

        /// <summary>
        /// Creates the license report data.
        /// </summary>
        /// <returns>Report data.</returns>
        private IReportData CreateLicenseReportData()
        {
            // SelectMany concatenates every provider's LicenseItems in provider order. Sorting
            // happens later, so this order does not show in the report.
            var licenseReportDataSource = this.CreateLicenseReportDataSource(
                this.licenseInformationProvider.SelectMany(p => p.LicenseItems));

            // The dictionary carries the report's single named value, "Header". The grouped device
            // sources are passed separately as the data object.
            return this.createReportData(
                new Dictionary<string, object>
                {
                    {
                        "Header", this.chapterFactory.CreateText(ReportingResource.LicensesReportChapterName)
                    }
                },
                licenseReportDataSource);
        }

        /// <summary>
        /// Creates the license report data source.
        /// </summary>
        /// <param name="licenseItems">License items.</param>
        /// <returns>Licenses collection.</returns>
        private IEnumerable<ILicenseDeviceDataSource> CreateLicenseReportDataSource(
            IEnumerable<ILicenseItemViewModel> licenseItems)
        {
            // Items without GroupingInfo get a null key and form one group of their own. The
            // default string ordering puts that group first, so keys "B", null and "A" come out as
            // null, "A", "B".
            foreach (var deviceContainingLicenses in licenseItems.GroupBy(lic => lic.GroupingInfo?.Name).OrderBy(item => item.Key))
            {
                IList<ILicenseItemReportDataSource> licenseItemDataSources = new List<ILicenseItemReportDataSource>();
                // Rows inside a device group are ordered by license name alone. Items with equal
                // names keep their relative order from the providers.
                foreach (var licenseItem in deviceContainingLicenses.OrderBy(item => item.Name))
                {
                    licenseItemDataSources.Add(
                        new LicenseItemReportDataSource(
                            licenseItem.Name,
                            licenseItem.Author,
                            licenseItem.Validity,
                            licenseItem.Status));
                }

                // Because of yield return, the sequence is deferred. Grouping runs again each time
                // it is enumerated and reads the providers' items as they are at that moment.
                yield return new LicenseDeviceDataSource(deviceContainingLicenses.Key, licenseItemDataSources);
            }
        }
    }
}

/*
 * Builds the KNX data point report. GetModuleReportInformation returns a single report entry whose
 * data sits behind a Lazy, so GetData runs only when that value is first read. The data is a
 * header text plus one generic report source per data point that at least one usage controller
 * reports as used. FetchUsedDataPoints gathers candidate data points from every physical device
 * and asks each controller to filter them. CreateDatapointReport then lays each data point out as
 * a left column (name and logical name) and a right column of label/value rows, including any
 * listener group addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Reports
{
    using Telerik.Reporting.Expressions;

    public class KnxDatapointReportService : IModuleReportService
    {
        private readonly IKnxGaChannelProvider channelProvider;
        private readonly IDevicesCollectionProvider allDevicesProvider;
        /// <summary>
        /// Each controller is asked separately, so the used set is the union of what all of them
        /// report.
        /// </summary>
        private readonly IList<IDataPointUsedByController> dataPointUsedByControllers;
        private readonly IGroupAddressStyleService styleService;
        private readonly IDefinitionsNameProvider definitionsNameProvider;

        private readonly Func<IGenericReportSource> createGenericReportSource;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;
        /// <summary>
        /// Combines the report layout, its lazily built data and the report type into the entry
        /// handed to the report framework.
        /// </summary>
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;

        public KnxDatapointReportService(
            IKnxGaChannelProvider channelProvider,
            IDevicesCollectionProvider allDevicesProvider,
            IList<IDataPointUsedByController> dataPointUsedByControllers,
            IGroupAddressStyleService styleService,
            IDefinitionsNameProvider definitionsNameProvider,
            Func<IGenericReportSource> createGenericReportSource,
            IReportValueDataSourceFactory reportValueDataSourceFactory,
            Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory,
            IFullQualifiedNameFactory fullQualifiedNameFactory,
            IKnx2GdsTypeMapper knx2GdsTypeMapper)
        {
            this.channelProvider = channelProvider;
            this.allDevicesProvider = allDevicesProvider;
            this.dataPointUsedByControllers = dataPointUsedByControllers;
            this.styleService = styleService;
            this.definitionsNameProvider = definitionsNameProvider;
            this.createGenericReportSource = createGenericReportSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.knx2GdsTypeMapper = knx2GdsTypeMapper;
        }

        /// <summary>
        /// The Function attribute makes these static methods callable from Telerik Reporting
        /// expressions, so the report layout can read localized strings without being bound to this
        /// instance.
        /// </summary>
        [Function(
          Category = "KnxDatapointReportHeader",
          Namespace = "Resources",
          Description = "KnxDatapointReportHeader")]
        public static string KnxDatapointReportHeader()
        {
            return Properties.Resources.KnxGaDataPointReportHeader;
        }

        [Function(
          Category = "KnxDatapointReportName",
          Namespace = "Resources",
          Description = "KnxDatapointReportName")]
        public static string KnxDatapointReportName()
        {
            return Properties.Resources.ReportingName;
        }

        [Function(
          Category = "KnxDatapointReportProperties",
          Namespace = "Resources",
          Description = "KnxDatapointReportProperties")]
        public static string KnxDatapointReportProperties()
        {
            return Properties.Resources.KnxGaDataPointReportProperties;
        }

        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            yield return createReport(
                           new KnxDatapointReport(),
                           new Lazy<IReportData>(GetData),
                           ReportType.KnxDataPoints);
        }

        private IReportData GetData()
        {
            var obj = new Dictionary<string, object>
            {
                { "Header", chapterFactory.CreateText(KnxDatapointReportHeader()) }
            };
            // The sequence is materialized with ToList so the report data holds a finished list
            // rather than a deferred query over the device providers.
            return createReportData(obj, FetchUsedKnxDataPointReportItems().ToList());
        }

        private IEnumerable<IGenericReportSource> FetchUsedKnxDataPointReportItems()
        {
            foreach (var datapoint in FetchUsedDataPoints())
            {
                yield return CreateDatapointReport(datapoint);
            }
        }

        private IEnumerable<IKnxDataPointModel> FetchUsedDataPoints()
        {
            var devices = allDevicesProvider.GetAllPhysicalDevices();
            // The candidate array is built once and passed to every controller, so device channels
            // are read only once per report build.
            var allDatapoints = devices.SelectMany(
                device => channelProvider.GetDataPointCollection<IKnxDataPointModel>(device)).ToArray();

            IList<IKnxDataPointModel> result = new List<IKnxDataPointModel>();
            foreach (var dataPointUsedBy in dataPointUsedByControllers)
            {
                dataPointUsedBy.GetUsedObjects(allDatapoints).OfType<IKnxDataPointModel>().Foreach(result.Add);
            }
            // Distinct uses the models' default equality, so a data point reported by several
            // controllers appears once; first-seen order is kept.
            return result.Distinct().ToList();
        }

        private IGenericReportSource CreateDatapointReport(IKnxDataPointModel datapoint)
        {
            var report = this.createGenericReportSource();
            // The qualified name is built starting at the data point and skips sub-device
            // entities, so the path leaves out that level; a blank name adds no row.
            this.AddToLeftColumn(report, fullQualifiedNameFactory.StartOn(datapoint).Skip(entity => entity is ISubDeviceModel).CreateLazy().Value);
            // This empty entry is added even when the name row was skipped, so the left column
            // always has a spacer before the logical name.
            report.Left.Add(this.reportValueDataSourceFactory.Create(string.Empty));
            this.AddToLeftColumn(report, Properties.Resources.ReportingLogicalName + ": " + datapoint.LogicalName);
            // Group address rows fall back to "-", so an unset read or write address still shows
            // its label rather than disappearing.
            this.AddToLRightColumn(report, Resources.Resources.ReportingWriteGa, this.styleService.GetStyledGroupAddress(datapoint.WriteGroupAddress), "-");
            this.AddToLRightColumn(report, Resources.Resources.ReportingReadGa, this.styleService.GetStyledGroupAddress(datapoint.ReadGroupAddress), "-");
            // Result blocks until the asynchronous localized name lookup completes; a null Urn is
            // passed as an empty string.
            this.AddToLRightColumn(report, Resources.Resources.ReportingDataType, this.definitionsNameProvider.GetLocalizedDataPointNameAsync(datapoint.Urn ?? string.Empty, datapoint).Result);
            // When the mapper finds no type for the KNX DPT, the value is empty and, with no
            // default given, the row is omitted.
            this.AddToLRightColumn(report, Resources.Resources.ReportingDataTypeKnx, this.knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(datapoint.DataTypeKnx)?.DataTypeKnxString ?? "");
            // An unrecognized init mode yields null, so no default-value row is written.
            this.AddToLRightColumn(report, Properties.Resources.ReportingDefaultValueInit, this.GetTranslatedDefaultInitValue(datapoint));

            // ToList evaluates the listener addresses once, so Any and the later ForEach work on
            // the same styled values.
            var additionalGroupAddresses = datapoint.ListenerGroupAddressCollection.Select(
                lga => this.reportValueDataSourceFactory.Create(this.styleService.GetStyledGroupAddress(lga.Value))).ToList();
            // The blank spacer and heading are added only when at least one listener address
            // exists, followed by one row per address.
            if (additionalGroupAddresses.Any())
            {
                report.Right.Add(reportValueDataSourceFactory.Create(string.Empty));
                report.Right.Add(reportValueDataSourceFactory.Create(Properties.Resources.ReportingListenerGroupAddresses));
                additionalGroupAddresses.ForEach(report.Right.Add);
            }
            // A trailing empty row always closes the right column, separating this data point from
            // the next.
            report.Right.Add(reportValueDataSourceFactory.Create(string.Empty));
            return report;
        }

        /// <summary>
        /// Only non-blank text becomes a left-column entry; whitespace-only values are dropped.
        /// </summary>
        private void AddToLeftColumn(IGenericReportSource report, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                report.Left.Add(this.reportValueDataSourceFactory.Create(value));
            }
        }

        /// <summary>
        /// A non-blank value yields a name/value row; otherwise the row uses the default when one
        /// is given, or is skipped. For example, a write address styled to an empty string with
        /// default "-" gives the row (ReportingWriteGa, "-").
        /// </summary>
        private void AddToLRightColumn(IGenericReportSource report, string name, string value, string @default = null)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                report.Right.Add(this.reportValueDataSourceFactory.Create(name, value));
                return;
            }
            if (@default != null)
            {
                report.Right.Add(this.reportValueDataSourceFactory.Create(name, @default));
            }
        }

        /// <summary>
        /// Matching is case-insensitive, so "ReadOnStart" and "readonstart" give the same localized
        /// text.
        /// </summary>
        private string GetTranslatedDefaultInitValue(IKnxDataPointModel datapoint)
        {
            if (datapoint.DefaultValueInit.Equals("none", StringComparison.InvariantCultureIgnoreCase))
            {
                return Properties.Resources.ReportingKnxDpInitValueNone;
            }

            if (datapoint.DefaultValueInit.Equals("readonstart", StringComparison.InvariantCultureIgnoreCase))
            {
                return Properties.Resources.ReportingKnxDpInitValueReadOnStart;
            }

            if (datapoint.DefaultValueInit.Equals("defaultvalue", StringComparison.InvariantCultureIgnoreCase))
            {
                // Only this mode appends the configured value, e.g. the localized label followed
                // by " = " and DefaultValue.
                return $"{Properties.Resources.ReportingKnxDpInitValueDefaultValue} = {datapoint.DefaultValue}";
            }

            return null;
        }
    }
}

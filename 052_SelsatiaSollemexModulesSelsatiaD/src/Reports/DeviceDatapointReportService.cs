/*
 * Builds a device datapoint report for the report framework, which receives the report definition
 * and a lazily evaluated data factory, so datapoints are only gathered when the data is first
 * read. GetData pairs a localized header chapter with one generic report source per datapoint that
 * at least one controller reports as used. Each source gets a left column with the datapoint's
 * qualified path and logical name, and a right column of labeled values. The right column holds
 * type names, the value type and subtype when a feature toggle is on, and KNX group addresses and
 * data type when the datapoint has KNX integration.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Contracts;
    using Core.Contracts.DataPoints;
    using Core.Contracts.Device;
    using Core.Contracts.Reports;

    using KNXDataPoint.Contracts;

    using Telerik.Reporting.Expressions;

    using Universal.Extensions;
    using Universal.FeatureToggles;

    /// <summary>
    /// Provides all the details needed to create a device datapoint report for a specific device instance.
    /// </summary>
    public class DeviceDatapointReportService : IModuleReportService
    {
        /// <summary>
        /// Supplies the aggregated datapoints of all channels, which every controller in
        /// dataPointUsedByControllers then filters.
        /// </summary>
        private readonly IDeviceDataPointFlatListViewModelProducer deviceDataPointFlatListViewModelProducer;
        /// <summary>
        /// Each entry picks the datapoints it uses from the aggregated list, and the union of their
        /// picks decides which datapoints appear in the report.
        /// </summary>
        private readonly IList<IDataPointUsedByController> dataPointUsedByControllers;
        private readonly IDefinitionsNameProvider definitionsNameProvider;
        private readonly Func<IGenericReportSource> createGenericReportSource;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;
        /// <summary>
        /// Receives the report definition, the deferred data and the report type, and returns the
        /// entry exposed by GetModuleReportInformation.
        /// </summary>
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;
        private readonly IGroupAddressStyleService styleService;
        private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDatapointReportService"/> class.
        /// </summary>
        /// <param name="deviceDataPointFlatListViewModelProducer">The device datapoint _data source.</param>
        /// <param name="dataPointUsedByControllers">The datapoint used by controller.</param>
        /// <param name="definitionsNameProvider">The definition provider for datapoint types.</param>
        /// <param name="createGenericReportSource">The factory create generic report source.</param>
        /// <param name="reportValueDataSourceFactory">The factory create report value data source factory.</param>
        /// <param name="createReport">The create report function.</param>
        /// <param name="createReportData">The function to create report data.</param>
        /// <param name="chapterFactory">Produces report chapter header by name for report generation.</param>
        /// <param name="fullQualifiedNameFactory">Gets the fully qualified name for a device entity in a tree.</param>
        /// <param name="styleService">Provides styles and names for Group Addresses.</param>
        /// <param name="knx2GdsTypeMapper">Helps mapping KNX datapoint types to the datatypes understood by Sollemex</param>
        public DeviceDatapointReportService(
            IDeviceDataPointFlatListViewModelProducer deviceDataPointFlatListViewModelProducer,
            IList<IDataPointUsedByController> dataPointUsedByControllers,
            IDefinitionsNameProvider definitionsNameProvider,
            Func<IGenericReportSource> createGenericReportSource,
            IReportValueDataSourceFactory reportValueDataSourceFactory,
            Func<Telerik.Reporting.Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory,
            IFullQualifiedNameFactory fullQualifiedNameFactory,
            IGroupAddressStyleService styleService,
            IKnx2GdsTypeMapper knx2GdsTypeMapper)
        {
            // The dependencies are only stored here, and none is called until the report data is
            // requested.
            this.deviceDataPointFlatListViewModelProducer = deviceDataPointFlatListViewModelProducer;
            this.dataPointUsedByControllers = dataPointUsedByControllers;
            this.definitionsNameProvider = definitionsNameProvider;
            this.createGenericReportSource = createGenericReportSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
            this.styleService = styleService;
            this.knx2GdsTypeMapper = knx2GdsTypeMapper;
        }

        /// <summary>
        /// The Telerik Function attribute makes this static method callable from report
        /// expressions, so the report layout can pull the localized text by name.
        /// </summary>
        [Function(Category = "DeviceDatapointReportHeader", Namespace = "Resources", Description = "DeviceDatapointReportHeader")]
        public static string DeviceDatapointReportHeader()
        {
            return global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeviceDataPointReportHeader;
        }

        [Function(Category = "DeviceDatapointReportName", Namespace = "Resources", Description = "DeviceDatapointReportName")]
        public static string DeviceDatapointReportName()
        {
            return global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.ReportingName;
        }

        [Function(Category = "DeviceDatapointReportProperties", Namespace = "Resources", Description = "DeviceDatapointReportProperties")]
        public static string DeviceDatapointReportProperties()
        {
            return global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeviceDataPointReportProperties;
        }
        
        /// <summary>
        /// Yields exactly one report entry, and the Lazy wrapper defers GetData, so listing
        /// available reports never collects datapoints or blocks on the localized name lookups.
        /// </summary>
        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            yield return this.createReport.Invoke(new DeviceDatapointReport(), new Lazy<IReportData>(this.GetData), ReportType.DeviceDataPoints);
        }

        /// <summary>
        /// Null or empty values become "-", for example a missing group address, while
        /// whitespace-only strings pass through unchanged.
        /// </summary>
        private static string ReplaceEmpty(string value)
        {
            return !string.IsNullOrEmpty(value) ? value : "-";
        }

        private IReportData GetData()
        {
            // The header goes under the key "Header", and the items are materialized with ToList
            // so the per-datapoint sources are built once and the report data holds a fixed list.
            return this.createReportData(
                new Dictionary<string, object>
                {
                    {
                        "Header", this.chapterFactory.CreateText(DeviceDatapointReportHeader())
                    }
                },
                this.FetchUsedDeviceDataPointReportItems().ToList()); 
        }

        /// <summary>
        /// Lazy iterator, so each report source is created only as the caller enumerates.
        /// </summary>
        private IEnumerable<IGenericReportSource> FetchUsedDeviceDataPointReportItems()
        {
            var usedDataPoints = this.FetchUsedDataPoints();
            
            // The explicit cast in the foreach succeeds because FetchUsedDataPoints fills its list
            // only through OfType of IDeviceDataPointModel.
            foreach (IDeviceDataPointModel datapoint in usedDataPoints)
            {
                yield return this.CreateDatapointReport(datapoint);
            }
        }

        private IEnumerable<IDataPointModel> FetchUsedDataPoints()
        {
            // ToArray takes one snapshot, so every controller inspects the same materialized list
            // instead of re-enumerating the producer.
            IReadOnlyList<IDataPointModel> aggregatedDataPointsForAllChannels = this.deviceDataPointFlatListViewModelProducer.GetAggregatedDataPointCollectionForAllChannels().ToArray();

            IList<IDeviceDataPointModel> results = new List<IDeviceDataPointModel>();

            foreach (IDataPointUsedByController usedByController in this.dataPointUsedByControllers)
            {
                // OfType drops any used objects that are not device datapoints, and a datapoint
                // used by two controllers is added twice at this point.
                usedByController.GetUsedObjects(aggregatedDataPointsForAllChannels).OfType<IDeviceDataPointModel>().Foreach(results.Add);
            }

            // Distinct keeps one entry per datapoint as judged by the model type's equality,
            // removing the duplicates collected across controllers.
            return results.Distinct().ToList();
        }
        
        private IGenericReportSource CreateDatapointReport(IDeviceDataPointModel datapoint)
        {
            // A fresh source per datapoint, so each datapoint's left and right columns start out
            // separate.
            var genericReportSource = this.createGenericReportSource();

            // HACK: hack to remove the device root node from the full qualified node
            this.AddToLeftColumn(genericReportSource, this.fullQualifiedNameFactory.StartOn(datapoint).Skip(entity => entity is ISubDeviceModel).CreateLazy().Value);
            
            // our new blank line
            genericReportSource.Left.Add(this.reportValueDataSourceFactory.Create(string.Empty));

            // The label and ": " are always present, so this row is added even when LogicalName is
            // null or empty.
            this.AddToLeftColumn(genericReportSource, global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.ReportingLogicalName + ": " + datapoint.LogicalName);
            // Result blocks synchronously on the asynchronous name lookup, which runs once per
            // datapoint while the report data is built.
            this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.ReportingDatapointType, this.definitionsNameProvider.GetLocalizedDataPointNameAsync(datapoint.Urn, datapoint).Result);

            // The toggle is read for every datapoint, and when it is off the right column shows
            // only the datapoint type before any KNX block.
            if (FeatureToggle.Instance["ShowMoreInformationOnReport"])
            {
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.ReportingValueType, this.definitionsNameProvider.GetLocalizedValueTypeNameAsync(datapoint.ValueTypeUrn, datapoint).Result);
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.ReportingSubType, this.definitionsNameProvider.GetLocalizedValueSubtypeNameAsync(datapoint.ValueSubtypeUrn, datapoint).Result);
            }

            // The KNX block adds a blank row and a section title, then three rows at group level
            // 1. An unset group address shows as "-", and so does a KNX type the mapper cannot
            // resolve, because the null-conditional yields null and ReplaceEmpty turns it into
            // "-".
            if (datapoint.KnxIntegration)
            {
                this.AddToLRightColumn(genericReportSource, string.Empty);
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Resources.Resources.KnxIntegration);
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Resources.Resources.ReportingWriteGa,      ReplaceEmpty(this.styleService.GetStyledGroupAddress(datapoint.WriteGroupAddress)), 1);
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Resources.Resources.ReportingReadGa,       ReplaceEmpty(this.styleService.GetStyledGroupAddress(datapoint.ReadGroupAddress)), 1);
                this.AddToLRightColumn(genericReportSource, global::Selsatia.Sollemex.Resources.Resources.ReportingDataTypeKnx, ReplaceEmpty(this.knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(datapoint.DataTypeKnx)?.DataTypeKnxString), 1);
            }

            // Another blank line at the end for good separation (we don't like Datapoints on top of each other)
            genericReportSource.Right.Add(this.reportValueDataSourceFactory.Create(string.Empty));

            // The right column always ends with the blank separator row, whether or not the KNX
            // block was added.
            return genericReportSource;
        }

        /// <summary>
        /// Null or whitespace-only values are skipped, so an empty qualified path adds no row. The
        /// blank separator line is added directly to Left because this check would drop it.
        /// </summary>
        private void AddToLeftColumn(IGenericReportSource report, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                report.Left.Add(this.reportValueDataSourceFactory.Create(value));
            }
        }

        /// <summary>
        /// Unlike AddToLeftColumn there is no filtering, so an empty name still produces a row.
        /// groupLevel defaults to 0, and the KNX detail rows pass 1 to nest under their section
        /// title.
        /// </summary>
        private void AddToLRightColumn(IGenericReportSource report, string name, string value = null, int groupLevel = 0)
        {
            report.Right.Add(this.reportValueDataSourceFactory.Create(name, value, groupLevel));
        }
    }
}

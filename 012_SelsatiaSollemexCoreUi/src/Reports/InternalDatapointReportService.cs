namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
    using Selsatia.Sollemex.Universal.Cap.Scope;
    using Telerik.Reporting;
    using Telerik.Reporting.Expressions;

    /// <inheritdoc cref="IModuleReportService" />
    [ScopeDependency(typeof(IModuleReportService), typeof(ReportScope))]
    public class InternalDatapointReportService : IModuleReportService
    {
        /// <summary>
        /// The channel provider.
        /// </summary>
        private readonly IInternalChannelProvider channelProvider;

        /// <summary>
        /// The all devices provider.
        /// </summary>
        private readonly IDevicesCollectionProvider allDevicesProvider;

        /// <summary>
        /// The used by controllers.
        /// </summary>
        private readonly IList<IDataPointUsedByController> dataPointUsedByControllers;

        /// <summary>
        /// The definitions name provider.
        /// </summary>
        private readonly IDefinitionsNameProvider definitionsNameProvider;

        /// <summary>
        /// The create report function.
        /// </summary>
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;

        /// <summary>
        /// The create report data function.
        /// </summary>
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;

        /// <summary>
        /// The chapter factory.
        /// </summary>
        private readonly IChapterFactory chapterFactory;

        /// <summary>
        /// The fully qualified name factory.
        /// </summary>
        private readonly IFullQualifiedNameFactory fullQualifiedNameFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalDatapointReportService"/> class.
        /// </summary>
        /// <param name="channelProvider">The channel provider.</param>
        /// <param name="allDevicesProvider">The devices provider.</param>
        /// <param name="dataPointUsedByControllers">The home used by.</param>
        /// <param name="definitionsNameProvider">The definitions name provider.</param>
        /// <param name="createReport">The create report.</param>
        /// <param name="createReportData">The create report data.</param>
        /// <param name="chapterFactory">The chapter factory.</param>
        /// <param name="fullQualifiedNameFactory">The fully qualified name factory.</param>
        public InternalDatapointReportService(
            IInternalChannelProvider channelProvider,
            IDevicesCollectionProvider allDevicesProvider,
            IList<IDataPointUsedByController> dataPointUsedByControllers,
            IDefinitionsNameProvider definitionsNameProvider,
            Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory,
            IFullQualifiedNameFactory fullQualifiedNameFactory)
        {
            this.channelProvider = channelProvider;
            this.allDevicesProvider = allDevicesProvider;
            this.dataPointUsedByControllers = dataPointUsedByControllers;
            this.definitionsNameProvider = definitionsNameProvider;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
            this.fullQualifiedNameFactory = fullQualifiedNameFactory;
        }

        /// <summary>
        /// Gets the internal datapoint report header.
        /// </summary>
        /// <returns>An instance of type <see cref="string" />.</returns>
        [FunctionAttribute(
            Category = "InternalDatapointReportHeader",
            Namespace = "Resources",
            Description = "InternalDatapointReportHeader")]
        public static string InternalDatapointReportHeader()
        {
            return ReportingResource.InternalDatapointHeader;
        }

        /// <summary>
        /// Gets the internal datapoint report name.
        /// </summary>
        /// <returns>An instance of type <see cref="string" />.</returns>
        [FunctionAttribute(
            Category = "InternalDatapointReportName",
            Namespace = "Resources",
            Description = "InternalDatapointReportName")]
        public static string InternalDatapointReportName()
        {
            return ReportingResource.InternalDatapointName;
        }

        /// <summary>
        /// Gets the internal datapoint report properties.
        /// </summary>
        /// <returns>An instance of type <see cref="string" />.</returns>
        [FunctionAttribute(
            Category = "InternalDatapointReportProperties",
            Namespace = "Resources",
            Description = "InternalDatapointReportProperties")]
        public static string InternalDatapointReportProperties()
        {
            return ReportingResource.InternalDatapointProperties;
        }

        /// <inheritdoc />
        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            // The data is wrapped in Lazy, so the chapter number and the datapoint queries are
            // taken only when the data is first read.
            yield return this.createReport(new InternalDatapointReport(), new Lazy<IReportData>(this.GetData), ReportType.InternalDataPoints);
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>An instance of type <see cref="IReportData" />.</returns>
        private IReportData GetData()
        {
            return this.createReportData(
                new Dictionary<string, object>
                {
                    { "Header", this.chapterFactory.CreateText(InternalDatapointReportHeader()) }
                },
                this.FetchUsedInternalDataPointReportItems().ToList());
        }

        /// <summary>
        /// Fetches the used internal data point report items.
        /// </summary>
        /// <returns>An instance of type <see cref="IEnumerable{T}" /> of type <see cref="IGenericReportSource" />.</returns>
        private IEnumerable<IGenericReportSource> FetchUsedInternalDataPointReportItems()
        {
            foreach (var datapoint in this.FetchUsedInternalDatapoints())
            {
                yield return this.CreateDatapointReport(datapoint);
            }
        }

        /// <summary>
        /// Fetches the used internal datapoints.
        /// </summary>
        /// <returns>
        /// An instance of type <see cref="IEnumerable{T}" /> of type
        /// <see cref="IInternalDataPointModel" />.
        /// </returns>
        private IEnumerable<IInternalDataPointModel> FetchUsedInternalDatapoints()
        {
            // ToArray builds the candidate set once so that every controller checks the same
            // array.
            var allInternalDatapoints = this.allDevicesProvider
                .GetAllPhysicalDevices()
                .SelectMany(this.channelProvider.GetDataPointCollection<IInternalDataPointModel>)
                .ToArray();

            IList<IInternalDataPointModel> usedInternalDatapoints = new List<IInternalDataPointModel>();
            foreach (var dataPointUsedByController in this.dataPointUsedByControllers)
            {
                // Each controller picks out the datapoints it uses, and a datapoint used by
                // several controllers is added once per controller.
                foreach (var internalDatapoint in dataPointUsedByController.GetUsedObjects(allInternalDatapoints).OfType<IInternalDataPointModel>())
                {
                    usedInternalDatapoints.Add(internalDatapoint);
                }
            }

            // Distinct removes those repeats using the model's equality; the list keeps the
            // first-seen order.
            return usedInternalDatapoints.Distinct().ToList();
        }

        /// <summary>
        /// Creates the datapoint report.
        /// </summary>
        /// <param name="datapoint">The datapoint.</param>
        /// <returns>An instance of type <see cref="GenericReportSource" />.</returns>
        private GenericReportSource CreateDatapointReport(IInternalDataPointModel datapoint)
        {
            var report = new GenericReportSource();

            // Sub-devices are skipped in the qualified name, and an empty or whitespace name adds
            // no row.
            this.AddToLeftColumn(report, this.fullQualifiedNameFactory.StartOn(datapoint).Skip(entity => entity is ISubDeviceModel).CreateLazy().Value);
            // The empty row is a spacer between the name and the logical name.
            report.Left.Add(new ReportValueDataSource(string.Empty));
            this.AddToLeftColumn(report, $"{ReportingResource.InternalDatapointLogicalName}: {datapoint.LogicalName}");

            this.AddToLRightColumn(
                report,
                ReportingResource.InternalDatapointValueType,
                this.definitionsNameProvider.GetLocalizedValueTypeNameAsync(datapoint.ValueTypeUrn, datapoint).Result,
                "-");
            // A spacer is added to both columns so that each entry ends with a blank row.
            report.Left.Add(new ReportValueDataSource(string.Empty));
            report.Right.Add(new ReportValueDataSource(string.Empty));

            return report;
        }

        /// <summary>
        /// Adds to left column.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="value">The value.</param>
        private void AddToLeftColumn(GenericReportSource report, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                report.Left.Add(new ReportValueDataSource(value));
            }
        }

        /// <summary>
        /// Adds to l right column.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="default">The default.</param>
        private void AddToLRightColumn(GenericReportSource report, string name, string value, string @default = null)
        {
            // When the value is blank and there is no default, no right-hand row is added.
            if (!string.IsNullOrWhiteSpace(value))
            {
                report.Right.Add(new ReportValueDataSource(name, value));
            }
            else if (@default != null)
            {
                report.Right.Add(new ReportValueDataSource(name, @default));
            }
        }
    }
}

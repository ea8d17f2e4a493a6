/*
 * Produces the logic module's report data: one LogicReport entry whose data is built lazily. The
 * pages are grouped by device id into one source per device, and each device holds an inner source
 * per page with its diagram view model and its node sources in name order with alternating grey
 * flags. Chapter factory sub-chapters bracket the device list and each device's pages, so the
 * CreateText calls must run in that nesting order. The two static functions let a report embed the
 * diagram and notes reports bound to a data object.
 */
namespace Sollemex.LogicModule.Editor.Reports {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    using Editor.Models;
    using Editor.ViewModels;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Universal.Types;

    using Properties;

    using Telerik.Reporting;
    using Telerik.Reporting.Expressions;

    public class LogicModuleReportService : IModuleReportService {
        /// <summary>
        /// Builds one diagram view model per logic page; each one ends up inside an inner report
        /// source.
        /// </summary>
        private readonly Func<LogicPageModel, ILogicDiagramViewModel> logicDiagramCreator;
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILogicGenericReportSourceFactory logicGenericReportSourceFactory;
        private readonly Func<INodeModel, IReportNodeMetaDataModel> createReportNodeMetaDataModelFunc;
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;

        #region Constructors and Destructors

        public LogicModuleReportService(
            Func<LogicPageModel, ILogicDiagramViewModel> logicDiagramCreator, 
            ILogicEditorRepositoryService logicEditorRepositoryService, 
            IRepositoryFactory repositoryFactory,
            ILogicGenericReportSourceFactory logicGenericReportSourceFactory, 
            Func<INodeModel, IReportNodeMetaDataModel> createReportNodeMetaDataModelFunc, 
            Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,
            Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory) {
            this.logicDiagramCreator = logicDiagramCreator;
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.repositoryFactory = repositoryFactory;
            this.logicGenericReportSourceFactory = logicGenericReportSourceFactory;
            this.createReportNodeMetaDataModelFunc = createReportNodeMetaDataModelFunc;
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
        }

      
        #endregion
        
        /// <summary>
        /// This function is used to reference external Reports in the Main Report using the Report Control.
        /// </summary>
        [FunctionAttribute(Category = "GetLogicDiagramReport", Namespace = "LogicModuleReportService", Description = "GetLogicDiagramReport")]
        public static ReportSource GetLogicDiagramReport(object dataObject) {
            // Each call builds a fresh report bound to the given data object.
            return new InstanceReportSource {
                ReportDocument = new LogicDiagramReport {
                    DataSource = dataObject
                }
            };
        }

        /// <summary>
        /// This function is used to reference external Reports in the Main Report using the Report Control.
        /// </summary>
        [FunctionAttribute(Category = "GetLogicNotesReport", Namespace = "LogicModuleReportService", Description = "GetLogicDiagramReport")]
        public static ReportSource GetLogicNotesReport(object dataObject) {
            return new InstanceReportSource
            {
                ReportDocument = new LogicNotesReport
                {
                    DataSource = dataObject
                }
            };
        }

        #region Public Methods and Operators

        /// <summary>
        ///     Gets an enumerator that iterates through all instances of the child elements in the module.
        /// </summary>
        /// <returns>
        ///     Enumerator with <see cref="IReportInformation" /> objects.
        /// </returns>
        public IEnumerable<IReportInformation> GetModuleReportInformation() {
            // Yields a single entry; the Lazy defers GetData, and with it every repository read,
            // until the report data is first requested.
            yield return this.createReport(
                new LogicReport(), 
                new Lazy<IReportData>(() => this.GetData()), 
                ReportType.LogicDiagram);
        }

        #endregion

        #region Methods

        private IReportData GetData() {
            var dic = new Dictionary<string, object>();
            // The header text is created before any sub-chapter opens, so it sits at the outer
            // level.
            dic.Add("Header", this.chapterFactory.CreateText(Resources.LogicReportHeader));

            // ToArray drains the iterator at once, so every StartSubChapter and CloseSubChapter
            // pair in it runs now and in order.
            return this.createReportData(dic, this.CreateLogicReportSources().ToArray());
        }

        private IEnumerable<LogicReportSource> CreateLogicReportSources() {

            chapterFactory.StartSubChapter();
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // GroupBy keeps the first-seen order of devices and the repository order of pages
                // within each group.
                foreach (
                    IGrouping<string, LogicPageModel> grouping in
                        this.logicEditorRepositoryService.RetrieveLogicPageModels().GroupBy(lp => lp.DeviceId))
                {
                    // Pages whose device id parses to Guid.Empty get the default tile name; any
                    // other id names a cached physical device. Guid.Parse throws on a key that is
                    // not a GUID.
                    string deviceName = Guid.Parse(grouping.Key) == Guid.Empty
                        ? Resources.DeviceTile_Name_DefaultTile
                        : repository.GetCachedModelById<IPhysicalDeviceModel>(grouping.Key).EntityName;

                    // The device name text is created before the page sub-chapter opens, so it
                    // sits at the device's level.
                    var result = new LogicReportSource
                    {
                        DeviceName = this.chapterFactory.CreateText(deviceName)
                    };

                    chapterFactory.StartSubChapter();
                    // ToArray runs the page iterator inside this sub-chapter; left lazy, its texts
                    // would be created after CloseSubChapter.
                    result.LogicPages = this.CreaterInnerLogicReportSources(grouping).ToArray();
                    chapterFactory.CloseSubChapter();
                    yield return result;
                }
            }
            chapterFactory.CloseSubChapter();
        }

        private IEnumerable<LogicReportSource.InLogicReportSource> CreaterInnerLogicReportSources(IEnumerable<LogicPageModel> logicPages)
        {
            foreach (LogicPageModel logicPage in logicPages)
            {
                ILogicDiagramViewModel logicDiagramViewModel =
                    this.logicDiagramCreator(logicPage);

                // Arguments run left to right, so the page name text is created before its node
                // sources.
                yield return new LogicReportSource.InLogicReportSource(logicDiagramViewModel,
                    this.chapterFactory.CreateText(logicPage.Name),
                    this.CreateLogicNodesGenericReportSourceFromLogicPage(logicPage).ToArray());
            }
        }

        /// <summary>
        /// Opens its own repository per page and reads the page's connections and nodes from child
        /// collection URIs built from the page id.
        /// </summary>
        private IEnumerable<NodeModelReportSource> CreateLogicNodesGenericReportSourceFromLogicPage(LogicPageModel logicPageModel) {
            bool isGrey = false;
            using (IRepository repository = this.repositoryFactory.CreateRepository()) {
                var connectionModels = repository.GetCollection<IConnectionModel>(IdObject.GetChildCollectionUri(logicPageModel.Id.UriString, QualifiedName.LogicConnections));
                // Materialised so that the same list can be sorted and also handed whole to every
                // node's report source.
                var allNodes = repository.GetCollection<INodeModel>(IdObject.GetChildCollectionUri(logicPageModel.Id.UriString, QualifiedName.LogicNodes)).ToList();
               
                // Nodes come out in name order, e.g. Add before Timer.
                foreach (INodeModel model in allNodes.OrderBy(nm => nm.Name)) {


                    IReportNodeMetaDataModel metaDataModel = createReportNodeMetaDataModelFunc(model);

                    NodeModelReportSource nodeModelReportSource = this.logicGenericReportSourceFactory.CreateReportSource(
                            model,
                            metaDataModel,
                            allNodes,
                            connectionModels);

                    // Flips the flag before assigning it, so the first row is grey, the second
                    // not, the third grey again.
                    nodeModelReportSource.IsGrey = isGrey = !isGrey;

                    yield return nodeModelReportSource;
                }
            }
        }

        #endregion
    }
}

/*
 * Builds the data for the buildings-and-devices report. Create passes the report, a lazily
 * evaluated data factory and the report type to the injected createReport delegate, so the
 * location tree is only walked when the Lazy's Value is first read. CreateData opens a repository,
 * creates the header text and walks the locations below the building factory's entry point
 * depth-first, producing one BuildingReportDataSource per location. The device, function, alarm
 * component, component and SyriTro component services each fill their own list of that source.
 * Chapter nesting is driven by StartSubChapter and CloseSubChapter calls paired around each level,
 * so the order of text creation and these calls matters.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources;
    using Selsatia.Sollemex.Core.Ui.Reports.BuildingsAndDevices;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    using global::Telerik.Reporting;

    public class BuildingReportInformationFactory : IBuildingReportInformationFactory
    {
        private readonly IBuildingFactory buildingFactory;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IDeviceReportService deviceReportService;

        private readonly IFunctionReportService functionReportService;

        private readonly IZoneService zoneProvider;

        private readonly IAlarmComponentsReportService alarmComponentsReportService;

        private readonly IComponentsReportService componentsReportService;

        private readonly ISyriTroComponentReportService syriTroComponentReportService;

        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;

        /// <summary>
        /// Turns a report object, its lazily built data and the report type into the
        /// IReportInformation that Create returns.
        /// </summary>
        private readonly System.Func<
            global::Telerik.Reporting.Report,
            System.Lazy<IReportData>,
            ReportType,
            IReportInformation> createReport;

        /// <summary>
        /// Builds the report data from a dictionary of named values, here only "Header", and the
        /// list of building sources.
        /// </summary>
        private readonly System.Func<IDictionary<string, object>, object, IReportData> createReportData;

        private readonly IChapterFactory chapterFactory;

        private readonly ICurrentProjectProvider currentProjectProvider;

        public BuildingReportInformationFactory(
            IBuildingFactory buildingFactory,
            IRepositoryFactory repositoryFactory,
            IDeviceReportService deviceReportService,
            IFunctionReportService functionReportService,
            IZoneService zoneProvider,
            IAlarmComponentsReportService alarmComponentsReportService,
            IComponentsReportService componentsReportService,
            ISyriTroComponentReportService syriTroComponentReportService,
            IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository,
            System.Func<
                global::Telerik.Reporting.Report,
                System.Lazy<IReportData>,
                ReportType,
                IReportInformation> createReport,
            System.Func<IDictionary<string, object>, object, IReportData> createReportData,
            IChapterFactory chapterFactory,
            ICurrentProjectProvider currentProjectProvider
           )
        {
            this.repositoryFactory = repositoryFactory;
            this.deviceReportService = deviceReportService;
            this.functionReportService = functionReportService;
            this.zoneProvider = zoneProvider;
            this.alarmComponentsReportService = alarmComponentsReportService;
            this.componentsReportService = componentsReportService;
            this.syriTroComponentReportService = syriTroComponentReportService;
            this.applicationSettingsRepository = applicationSettingsRepository;

            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.buildingFactory = buildingFactory;
        }

        #region IReportInformationFactory Members

        public IReportInformation Create()
        {
            // No location is read here. The Lazy defers CreateData until the report data is first
            // requested.
            return this.createReport(
                new BuildingsAndDevicesReport(), new System.Lazy<IReportData>(this.CreateData), ReportType.BuildingsAndDevices);
        }

        #endregion

        /// <summary>
        /// Runs once per Lazy, on first access to its Value, and returns the header plus the
        /// flattened list of every location below the entry point.
        /// </summary>
        private IReportData CreateData()
        {
            var root = this.buildingFactory.GetEntryPoint();

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var header = this.chapterFactory.CreateText(ReportingResource.ReportBuildingsAndDevices);

                this.chapterFactory.StartSubChapter();
                // GetChildReportInformation is an iterator, so its body runs only while being
                // enumerated. ToList forces the whole walk now, while the repository is still open
                // and before CloseSubChapter. Without it, the walk would run after the using block
                // had disposed the repository and outside the sub-chapter.
                var childTypes = this.GetChildReportInformation(repository, root).ToList();
                this.chapterFactory.CloseSubChapter();

                return this.createReportData(
                    new Dictionary<string, object> { { "Header", header } },
                    childTypes);
            }
        }

        /// <summary>
        /// Yields in depth-first pre-order: each location comes before its descendants, and
        /// descendants sit inside their own StartSubChapter/CloseSubChapter pair. For example, with
        /// root children A (containing A1) and B, the order is A, then A1 one chapter level deeper,
        /// then B.
        /// </summary>
        private IEnumerable<BuildingReportDataSource> GetChildReportInformation(IRepository repository, ILocationModel root)
        {
            foreach (var child in
                repository.GetChildren<ILocationModel>(root, QualifiedName.Location))
            {
                // The name text is created before the recursive StartSubChapter, so it belongs to
                // this location's own chapter level rather than its children's.
                var reportData = new BuildingReportDataSource
                {
                    BuildingName = this.chapterFactory.CreateText(child.EntityName),
                    Zones = this.GetZones(child)
                };
                // True only when a provider exists, a project is open and its SyriTro flag is
                // true. A null provider or null project gives false. It is re-read for every
                // location.
                var isGreyBoardColor = this.currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro == true;
                this.deviceReportService.Add(child, reportData.Devices);
                this.functionReportService.Add(child, isGreyBoardColor, reportData.Functions);
                this.alarmComponentsReportService.Add(child, reportData.AlarmComponents);
                this.componentsReportService.Add(child, isGreyBoardColor, reportData.Components);
                // This service appends to the same Components list as the components service
                // above, so its entries follow the regular component entries.
                this.syriTroComponentReportService
                    .Add(child, isGreyBoardColor, reportData.Components);
                // The parent is yielded before recursing, so the caller receives it ahead of its
                // children.
                yield return reportData;
                this.chapterFactory.StartSubChapter();
                foreach (var deviceDescription in this.GetChildReportInformation(repository, child))
                {
                    yield return deviceDescription;
                }

                this.chapterFactory.CloseSubChapter();
            }
        }

        /// <summary>
        /// Returns null when neither setting yields a value, which includes a null settings
        /// repository. A missing value for one of the two settings counts as false when the zone
        /// names are chosen.
        /// </summary>
        private string GetZones(ILocationModel model)
        {
            var alarmSystemSettingIsActive = this.applicationSettingsRepository
                ?.GetApplicationSetting("AlarmSystemSettings").IsActive;
            var doorCommSettingIsActive = this.applicationSettingsRepository
                ?.GetApplicationSetting("DoorCommunicationSettings").IsActive;

            if (alarmSystemSettingIsActive.HasValue || doorCommSettingIsActive.HasValue)
            {
                return this.GetZoneNames(alarmSystemSettingIsActive.GetValueOrDefault(), doorCommSettingIsActive.GetValueOrDefault(), model);
            }

            return null;
        }

        private string GetZoneNames(bool useAlarm, bool useDcs, ILocationModel model)
        {
            // Materialized once so the two type searches below don't query the zone service twice.
            var associatedZones = this.GetZonesFromLocation(model).ToArray();

            var alarmZone = this.GetZoneByType(associatedZones, TypedElementSubTypeEnum.SecurityArea);
            var dcsZone = this.GetZoneByType(associatedZones, TypedElementSubTypeEnum.DcsLine);

            if (useAlarm && useDcs && alarmZone != null && dcsZone != null)
            {
                return alarmZone.EntityName + ", " + dcsZone.EntityName;
            }

            if (useAlarm && alarmZone != null)
            {
                return alarmZone.EntityName;
            }

            if (useDcs && dcsZone != null)
            {
                return dcsZone.EntityName;
            }

            return null;
        }

        private IZoneModel GetZoneByType(IEnumerable<IZoneModel> associatedZones, TypedElementSubTypeEnum type)
        {
            // Returns the first zone of the given sub-type in the service's order, or null when
            // there is none.
            return associatedZones.FirstOrDefault(zone => zone.SubType.Equals(type));
        }

        private IEnumerable<IZoneModel> GetZonesFromLocation(ILocationModel model)
        {
            return this.zoneProvider.GetAssociatedZones<IZoneModel>(model);
        }
    }
}

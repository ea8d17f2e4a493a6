/*
 * Builds a documentation preview by gathering report entries from every module report service,
 * keeping those whose section the user selected, and merging them into one main report. The
 * constructor reads the open project once and fills ReportSettings in a set order: first the Show
 * flags (which sections are offered), from application settings and the device tree, then the
 * Enabled defaults, then observers that hide the generation hint when a selection changes.
 * Generate runs through GenerateDocumentationCommand and sorts each module's entries by ReportType
 * as lazy factories, so a module builds its report only when its section passes the checks.
 * canGenerate is false for the whole run and is restored in a finally block even when building a
 * report throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public class ReportPreviewViewModel : NotifyBindableBase, IReportPreviewViewModel
    {
        /// <summary>
        /// Compared with each channel's TypeUrn to decide whether the KNX datapoint section is
        /// offered.
        /// </summary>
        private const string KnxChannelUrn = "de.selsatia.schema.channels.KnxGaChannel";

        /// <summary>
        /// Compared with each channel's TypeUrn to decide whether the internal datapoint section is
        /// offered.
        /// </summary>
        private const string VarChannelUrn = "de.selsatia.schema.channels.VarChannel";

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        /// <summary>
        /// Each service yields entries tagged with a ReportType; all services are asked on every
        /// Generate.
        /// </summary>
        private readonly IEnumerable<IModuleReportService> printServices;

        private readonly IApplicationSettingsRepository<ConfigurationServiceClient.Contracts.IApplicationSettingsModel> applicationSettingsRepository;

        private readonly IChapterFactory chapterFactory;

        /// <summary>
        /// Called once per Generate, so each run adds its subreports to a newly created main report
        /// service.
        /// </summary>
        private readonly Func<IMainReportService> createMainReportService;

        private readonly IChannelService channelService;

        /// <summary>
        /// Read by the command's CanExecute; cleared while Generate runs.
        /// </summary>
        private bool canGenerate = true;

        public ReportPreviewViewModel(IEnumerable<IModuleReportService> printServices, Func<IMainReportService> createMainReportPrintService, IApplicationSettingsRepository<ConfigurationServiceClient.Contracts.IApplicationSettingsModel> applicationSettingsRepository, IChapterFactory chapterFactory, IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService, ICurrentProjectProvider currentProjectProvider, IReportSettings reportSettings)
        {
            createMainReportService = createMainReportPrintService;
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.chapterFactory = chapterFactory;
            this.printServices = printServices;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.channelService = channelService;

            ReportSettings = reportSettings;
            GenerateDocumentationCommand = new RelayCommand(delegate
            {
                Generate();
            }, param => CanGenerate(), false);

            // Show flags reflect the project opened at construction time; nothing here recomputes
            // them later.
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();

            // Defaults are written before the observers are attached at the end of the
            // constructor, so setting them is not treated as a user change that hides the hint.
            InitReportSettings(currentProject);

            ShowGenerationHint = true;

            RegisterForSettingsChanged(currentProject.SyriTro);
        }

        public IReportSettings ReportSettings { get; }

        public string TextPrint => Resource_ReportViewer.Print;

        public string TextExport => Resource_ReportViewer.Export;

        public string TextGenerating => Resource_ReportViewer.Generating;

        public string TextDocumentation => Resource_ReportViewer.Documentation;

        public string TextOptions => Resource_ReportViewer.Options;

        public Report MainReport { get; private set; }

        public RelayCommand GenerateDocumentationCommand { get; }

        public bool ShowGenerationHint
        {
            get
            {
                return Get<bool>("ShowGenerationHint");
            }
            set
            {
                Set(value, "ShowGenerationHint");
            }
        }

        public override void Dispose()
        {
            // MainReport stays null until the first successful Generate.
            MainReport?.Dispose();
        }

        private bool CanGenerate()
        {
            return canGenerate;
        }

        private void Generate()
        {
            ShowGenerationHint = false;
            canGenerate = false;

            try
            {
                // Resets chapter state left by an earlier run before any report of this run is
                // built.
                chapterFactory.Clear();

                var mainReportPrintService = createMainReportService();

                IDictionary<ReportType, IList<Lazy<Report>>> reportInformations = new Dictionary<ReportType, IList<Lazy<Report>>>();

                // Every ReportType gets an empty list up front, so the dictionary lookups below
                // never throw when no module supplies that type.
                System.Enum.GetValues(typeof(ReportType)).OfType<ReportType>().Foreach(r => reportInformations.Add(r, new List<Lazy<Report>>()));

                foreach (var modulePrintService in printServices)
                {
                    foreach (var modulePrintInformation in modulePrintService.GetModuleReportInformation())
                    {
                        // GetReport is deferred; it runs only if AddModuleReports finds this
                        // entry's section enabled.
                        reportInformations[modulePrintInformation.ReportType].Add(new Lazy<Report>(() => modulePrintInformation.GetReport()));
                    }
                }

                IList<Report> subReports = new List<Report>();

                // General entries are always included and come first, because subReports is filled
                // in the order of these calls.
                AddModuleReports(true, reportInformations[ReportType.General], subReports);

                // Buildings and devices need only the Enabled flag; most other sections need both
                // Show and Enabled. For example, timers are skipped in a SyriTro project because
                // ShowPrintTimer is false there.
                AddModuleReports(ReportSettings.EnabledPrintBuildingsAndDevicesReport, reportInformations[ReportType.BuildingsAndDevices], subReports);
                AddModuleReports(ReportSettings.ShowPrintAlarmSystem && ReportSettings.EnabledPrintAlarmSystem, reportInformations[ReportType.AlarmSystem], subReports);
                AddModuleReports(ReportSettings.ShowPrintDcs && ReportSettings.EnabledPrintDcs, reportInformations[ReportType.DoorCommunication], subReports);
                AddModuleReports(ReportSettings.ShowPrintLogic && ReportSettings.EnabledPrintLogicDiagramReport, reportInformations[ReportType.LogicDiagram], subReports);
                AddModuleReports(ReportSettings.ShowPrintTimer && ReportSettings.EnabledPrintTimers, reportInformations[ReportType.Timers], subReports);
                AddModuleReports(ReportSettings.ShowPrintScenes && ReportSettings.EnabledPrintScenes, reportInformations[ReportType.Scenes], subReports);
                AddModuleReports(ReportSettings.ShowPrintUsers && ReportSettings.EnabledPrintUsers, reportInformations[ReportType.Users], subReports);
                // The three datapoint sections share one Enabled flag and are split by the
                // per-type Show flags. For example, a project with KNX channels but no VarChannel
                // includes KNX datapoints and skips internal ones.
                AddModuleReports(ReportSettings.EnabledPrintUsedDatapoints && ReportSettings.ShowPrintKnxDatapoints, reportInformations[ReportType.KnxDataPoints], subReports);
                AddModuleReports(ReportSettings.EnabledPrintUsedDatapoints && ReportSettings.ShowPrintInternalDatapoints, reportInformations[ReportType.InternalDataPoints], subReports);
                AddModuleReports(ReportSettings.EnabledPrintUsedDatapoints && ReportSettings.ShowPrintDeviceDatapoints,reportInformations[ReportType.DeviceDataPoints],subReports);
                AddModuleReports(ReportSettings.ShowPrintRemoteAccess &&
                                 ReportSettings.EnabledPrintRemoteAccess, reportInformations[ReportType.RemoteAccess],
                     subReports);
                AddModuleReports(ReportSettings.ShowPrintLogic,reportInformations[ReportType.Xml],subReports);

                mainReportPrintService.AddSubReports(subReports);
                // Replaces any earlier MainReport with the one built in this run.
                MainReport = mainReportPrintService.MainReport;
            }
            finally
            {
                // Runs even when a module's GetReport throws, so the command can be used again.
                // The exception still propagates to the caller.
                canGenerate = true;
            }
        }

        private void AddModuleReports(bool reportEnabled, IList<Lazy<Report>> modulePrintInformations, IList<Report> subReports)
        {
            if (reportEnabled)
            {
                // Reading Value is what actually calls the module's GetReport. Reports are
                // appended in the order the services and their entries were enumerated.
                modulePrintInformations.Select(i => i.Value).ForEach(subReports.Add);
            }
        }
        
        /// <summary>
        /// Decides which sections are offered; SyriTro projects never offer timers, scenes,
        /// used datapoints or datapoint types. This must run before SetReportSettingDefaults, which
        /// also writes ShowPrintRemoteAccess.
        /// </summary>
        private void InitReportSettings(IProjectModel currentProject)
        {
            var syriTroIsActive = currentProject.SyriTro;

            ReportSettings.ShowPrintLogic = VerifyShowPrintSettings("LogicEditorSettings");
            ReportSettings.ShowPrintTimer = !syriTroIsActive && VerifyShowPrintSettings("TimerSettings");
            ReportSettings.ShowPrintScenes = !syriTroIsActive && VerifyShowPrintSettings("ScenesSettings");
            ReportSettings.ShowPrintAlarmSystem = VerifyShowPrintSettings("AlarmSystemSettings");
            // Users are offered when either the alarm system setting or the visualization setting
            // is active.
            ReportSettings.ShowPrintUsers = VerifyShowPrintSettings("AlarmSystemSettings") || VerifyShowPrintSettings("VisualizationSettings");
            ReportSettings.ShowPrintDcs = VerifyShowPrintSettings("DoorCommunicationSettings");
            ReportSettings.ShowPrintUsedDatapoints = !syriTroIsActive;

            CheckDatapointTypeAvailability(syriTroIsActive);
            CheckRemoteAccessSettings(currentProject);

            SetReportSettingDefaults(syriTroIsActive);
        }

        /// <summary>
        /// SyriTro projects default to only buildings/devices and users being selected, and
        /// remote access is hidden again here regardless of CheckRemoteAccessSettings.
        /// </summary>
        private void SetReportSettingDefaults(bool syriTro)
        {
            if (syriTro)
            {
                // The chained assignment sets both flags to true.
                ReportSettings.EnabledPrintBuildingsAndDevicesReport = ReportSettings.EnabledPrintUsers = true;
                ReportSettings.EnabledPrintLogicDiagramReport = ReportSettings.EnabledPrintUsedDatapoints = ReportSettings.EnabledPrintScenes = ReportSettings.EnabledPrintTimers = ReportSettings.EnabledPrintAlarmSystem = ReportSettings.EnabledPrintDcs = ReportSettings.EnabledPrintRemoteAccess = ReportSettings.ShowPrintRemoteAccess = false;
            }
            else
            {
                // Outside SyriTro every section starts selected. Whether it is printed still
                // depends on its Show flag in Generate.
                ReportSettings.EnabledPrintBuildingsAndDevicesReport = ReportSettings.EnabledPrintLogicDiagramReport = ReportSettings.EnabledPrintUsedDatapoints = ReportSettings.EnabledPrintScenes = ReportSettings.EnabledPrintTimers = ReportSettings.EnabledPrintAlarmSystem = ReportSettings.EnabledPrintDcs = ReportSettings.EnabledPrintUsers = ReportSettings.EnabledPrintRemoteAccess = true;
            }
        }

        private bool VerifyShowPrintSettings(string settingsId)
        {
            // A missing setting gives null, and `== true` turns null into false, so an absent
            // setting hides its section.
            return applicationSettingsRepository.GetApplicationSetting(settingsId)?.IsActive == true;
        }

        private void CheckRemoteAccessSettings(IProjectModel currentProject)
        {
            // Offered only for non-SyriTro projects that have remote access active.
            ReportSettings.ShowPrintRemoteAccess = !currentProject.SyriTro && currentProject.IsRemoteAccessActive;
        }

        private void CheckDatapointTypeAvailability(bool syriTroIsActive)
        {
            if (syriTroIsActive)
            {
                this.ReportSettings.ShowPrintKnxDatapoints = false;
                this.ReportSettings.ShowPrintInternalDatapoints = false;
                this.ReportSettings.ShowPrintDeviceDatapoints = false;

                return;
            }

            // Materialized once, because both the subdevice query and the device datapoint check
            // below reuse it.
            var physicalDevices = this.devicesCollectionProvider.GetAllPhysicalDevices().ToArray();
            var allSubDevices = physicalDevices.SelectMany(physicalDeviceModel => this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel, null)).ToArray();

            // A subdevice qualifies only if its device stack allows more than zero datapoints per
            // device and it has at least one channel of the KNX type. Any stops at the first
            // match, so channels are not fetched for the remaining subdevices.
            this.ReportSettings.ShowPrintKnxDatapoints = allSubDevices.Any(subDevice => (subDevice.DeviceConstraints.DeviceStack.DataPointsPerDevice > 0 ) && this.channelService.GetChannels(subDevice).Any(ch => ch.TypeUrn == KnxChannelUrn));
            this.ReportSettings.ShowPrintInternalDatapoints = allSubDevices.Any(subDevice => (subDevice.DeviceConstraints.DeviceStack.DataPointsPerDevice > 0) && this.channelService.GetChannels(subDevice).Any(ch => ch.TypeUrn == VarChannelUrn));
            // Offered whenever at least one physical device exists, with no channel check.
            this.ReportSettings.ShowPrintDeviceDatapoints = physicalDevices.Any();
        }

        /// <summary>
        /// Any change to a watched selection hides the generation hint. SyriTro projects watch
        /// only the two sections they enable by default, matching SetReportSettingDefaults.
        /// </summary>
        private void RegisterForSettingsChanged(bool syriTro)
        {
            // These two sections are watched for every project, because they are the only ones
            // SyriTro enables by default.
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintBuildingsAndDevicesReport", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintUsers", ignore => this.ShowGenerationHint = false, false).Register(this);

            if (syriTro)
            {
                return;
            }

            // The remaining observers apply only to non-SyriTro projects, where these sections are
            // both offered and selected by default.
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintDcs", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintAlarmSystem", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintLogicDiagramReport", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintRemoteAccess", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintScenes", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintTimers", ignore => this.ShowGenerationHint = false, false).Register(this);
            PropertyObserverFactory.CreateStatic<INotifyPropertyChanged>(this.ReportSettings, "EnabledPrintUsedDatapoints", ignore => this.ShowGenerationHint = false, false).Register(this);
        }
    }
}

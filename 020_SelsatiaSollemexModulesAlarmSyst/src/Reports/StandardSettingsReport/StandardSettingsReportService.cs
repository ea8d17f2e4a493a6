/*
 * Assembles the standard settings chapter of the alarm system report. It sets the chapter's header
 * text, icon, order and left/right column headings. Its content is five section services
 * concatenated in a fixed order: region and time, arming order, bypass, two-trigger and connection
 * configuration. Each section service supplies its own content blocks, and this class only fixes
 * their sequence and wraps them in the chapter.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Resources.Icons;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class StandardSettingsReportService :IAlarmSystemReportDataService
    {
        private readonly IRegionAndTimeReportService standardSettingsRegionAndTimeReportService;
        private readonly IStandardSettingsArmingOrderReportService standardSettingsArmingOrderReportService;
        private readonly IStandardSettingsBypassService standardSettingsBypassService;
        private readonly IStandardSettingsTwoTriggerService standardSettingsTwoTriggerService;
        private readonly IStandardSettingsConnectionConfigurationService standardSettingsConnectionConfigurationService;
        private readonly IChapterFactory chapterFactory;

        public StandardSettingsReportService(IRegionAndTimeReportService regionAndTimeReportService, 
            IStandardSettingsArmingOrderReportService armingOrderReportService,
            IStandardSettingsBypassService bypassService, IStandardSettingsTwoTriggerService standardSettingsTwoTriggerService, 
            IStandardSettingsConnectionConfigurationService connectionSettingsService,
            IChapterFactory chapterFactory)
        {
            standardSettingsConnectionConfigurationService = connectionSettingsService;
            this.chapterFactory = chapterFactory;
            this.standardSettingsTwoTriggerService = standardSettingsTwoTriggerService;
            standardSettingsBypassService = bypassService;
            standardSettingsArmingOrderReportService = armingOrderReportService;
            standardSettingsRegionAndTimeReportService = regionAndTimeReportService;
        }
        /// <summary>
        /// The same value is copied into the chapter's Order below, so the two always agree.
        /// </summary>
        public int Order => 6;

        public IAlarmSystemChapterDataSource GetReportData()
        {
            // Each section's GetReportData is called while the array is built, but SelectMany is
            // lazy. Iterator-based sections such as the two-trigger and connection services only
            // run their bodies when Content is enumerated, and they run again on every
            // enumeration.
            var alarmSystemChapterDataSource = new AlarmSystemChapterDataSource
            {
                Header = chapterFactory.CreateText(ReportingResource.StandardSettingsHeader),
                HeaderImage = DynamicReportIcons.SelsatiaIconTilesAlarms,
                Order = Order,
                LeftHeader = ReportingResource.StandardSettingsLeftHeader,
                RightHeader = ReportingResource.StandardSettingsRightHeader,
                Content = new[] {
                        standardSettingsRegionAndTimeReportService.GetReportData(),
                        standardSettingsArmingOrderReportService.GetReportData(),
                        standardSettingsBypassService.GetReportData(),
                        standardSettingsTwoTriggerService.GetReportData(),
                        standardSettingsConnectionConfigurationService.GetReportData()
                }.SelectMany(list => list)
            };
            return alarmSystemChapterDataSource;
        }
    }
}

/*
 * Builds the security-area chapter of the alarm system report. It produces one content block per
 * zone, ordered by SmartIndex, with the zone's EntityName on the left and its settings on the
 * right. GetReportData sets the chapter headers and icon, then maps each zone through
 * CreateSecurityAreaContent. That method appends the rows from four iterator helpers in a fixed
 * order: attendant, armed mode, pet immunity and external detectors. Some helpers add a dependent
 * row only when their switch calls for it, so the number of right-hand rows differs from zone to
 * zone.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Resources.Icons;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class SecurityAreaConfigurationService : IAlarmSystemReportDataService
    {
        readonly ISecurityAreaService securityAreaService;
        readonly IChapterFactory chapterFactory;
        readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public SecurityAreaConfigurationService(ISecurityAreaService securityAreaService, IChapterFactory chapterFactory, IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.securityAreaService = securityAreaService;
            this.chapterFactory = chapterFactory;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// Chapter position; GetReportData copies this value into the chapter's Order.
        /// </summary>
        public int Order => 1;

        public IAlarmSystemChapterDataSource GetReportData()
        {
            // GetAllZones runs when this method is called, but OrderBy and Select are deferred.
            // The per-zone content is therefore built only when Content is enumerated, and again
            // on every enumeration.
            return new AlarmSystemChapterDataSource
            {
                Header = chapterFactory.CreateText(ReportingResource.SecurityAreaConfiguration),
                Order = Order,
                HeaderImage = DynamicReportIcons.SelsatiaIconTilesSecurityAreas,
                LeftHeader = ReportingResource.SecurityAreaConfigurationSetting,
                RightHeader = ReportingResource.SecurityAreaConfigurationConfiguration,
                Content = securityAreaService.GetAllZones<ISecurityAreaModel>().OrderBy(sa => sa.SmartIndex).Select(CreateSecurityAreaContent)
            };
        }

        /// <summary>
        /// Left holds only the zone name. Right receives the helper rows in the order of the calls
        /// below, then a final entry with empty text. Example: StayArmed true, Inevitability false
        /// and ExternalDetectors true with two selected events give 2 + 2 + 1 + 3 + 1 = 9
        /// right-hand entries.
        /// </summary>
        AlarmSystemChapterContentDataSource CreateSecurityAreaContent(ISecurityAreaModel securityAreaModel)
        {
            AlarmSystemChapterContentDataSource securityAreaContent = new AlarmSystemChapterContentDataSource
            {
                Left =
                {
                    reportValueDataSourceFactory.Create(securityAreaModel.EntityName, 0)
                }
            };

            CreateAttendant(securityAreaModel)
                .ForEach(securityAreaContent.Right.Add);

            CreateArmedMode(securityAreaModel)
                .ForEach(securityAreaContent.Right.Add);

            CreatePetImmunity(securityAreaModel)
                .ForEach(securityAreaContent.Right.Add);

            CreateExternalDetectors(securityAreaModel)
                .ForEach(securityAreaContent.Right.Add);

            securityAreaContent.Right.Add(reportValueDataSourceFactory.Create(string.Empty, 0));
            
            return securityAreaContent;
        }

        /// <summary>
        /// Always yields the attendant state. The pre-alarm duration row follows only when
        /// StayArmed is true; a duration of 30 renders as 30, a space and the unit text.
        /// </summary>
        IEnumerable<IReportValueDataSource> CreateAttendant(ISecurityAreaModel securityAreaModel)
        {
            yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationAttendant, securityAreaModel.StayArmed ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive, 0);
            if (securityAreaModel.StayArmed)
            {
                yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationPreAlarmDuration, $"{securityAreaModel.PreAlarmDuration} {ReportingResource.SecurityAreaConfigurationPreAlarmDurationUnit}", 0);
            }
        }

        /// <summary>
        /// Inevitability selects the mode text. The delay row is yielded only when Inevitability is
        /// false, the sluice-function case.
        /// </summary>
        IEnumerable<IReportValueDataSource> CreateArmedMode(ISecurityAreaModel securityAreaModel)
        {
            yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationArmedMode, securityAreaModel.Inevitability ? ReportingResource.SecurityAreaConfigurationInevitabilty : ReportingResource.SecurityAreaConfigurationSluiceFunction, 0);
            if (!securityAreaModel.Inevitability)
            {
                yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationDelay, $"{securityAreaModel.Delay} {ReportingResource.SecurityAreaConfigurationDelayUnit}", 0);
            }
        }

        IEnumerable<IReportValueDataSource> CreatePetImmunity(ISecurityAreaModel securityAreaModel)
        {
            yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationPetImmunity, securityAreaModel.PetImmunity ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive, 0);
        }

        IEnumerable<IReportValueDataSource> CreateExternalDetectors(ISecurityAreaModel securityAreaModel)
        {
            // When external detectors are on, this heading row carries an empty value and the
            // selected events follow as separate rows. When they are off, only this row is
            // yielded, showing Disabled.
            yield return reportValueDataSourceFactory.Create(ReportingResource.SecurityAreaConfigurationExternalDetectors, securityAreaModel.ExternalDetectors ? string.Empty : ReportingResource.ReportValueDisabled, 0);
            if (securityAreaModel.ExternalDetectors)
            {
                // Each stored unique name is resolved to its event and converted to a friendly
                // name. The rows keep the order of SelectedEventsForExternalDetectors.
                foreach (string externalDetectorEventName in securityAreaModel.SelectedEventsForExternalDetectors)
                {
                    var localizedEvent = AlarmEventForExternalDetectorsFactory.GetEventByUniqueName(externalDetectorEventName);
                    yield return reportValueDataSourceFactory.Create(string.Empty, EnumToFriendlyNameReportConverter.Convert<AlarmEventForExternalDetectors>(localizedEvent), 0);
                }
            }
        }
    }
}

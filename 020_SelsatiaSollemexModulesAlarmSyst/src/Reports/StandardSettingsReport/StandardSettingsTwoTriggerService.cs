/*
 * Produces the two-trigger section of the standard settings report as one content block. The left
 * side holds the heading. The right side holds an enabled/disabled row, a time row only when
 * two-trigger is enabled, and a closing blank row. Both values come from the main security area,
 * which is fetched once on first use and reused by every helper.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class StandardSettingsTwoTriggerService : IStandardSettingsTwoTriggerService
    {
        /// <summary>
        /// GetMainSecurityArea is only called on the first access to Value, and its result is
        /// cached for later reads.
        /// </summary>
        private readonly Lazy<ISecurityAreaModel> mainSecurityArea;

        public StandardSettingsTwoTriggerService(ISecurityAreaService securityAreaService)
        {
            mainSecurityArea = new Lazy<ISecurityAreaModel>(securityAreaService.GetMainSecurityArea);
        }

        /// <summary>
        /// Iterator: the security area is read only when the result is enumerated, and each
        /// enumeration yields exactly one block.
        /// </summary>
        public IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData()
        {
            var alarmSystemChapterContentDataSource = new AlarmSystemChapterContentDataSource
            {
                Left = { new ReportValueDataSource(ReportingResource.StandardSettingsTwoTriggerHeader), }
            };


            foreach (var reportValueDataSource in GetRightValues())
            {
                alarmSystemChapterContentDataSource.Right.Add(reportValueDataSource);
            }


            // The trailing empty row separates this section from the next one in the chapter.
            alarmSystemChapterContentDataSource.Right.Add(new ReportValueDataSource(string.Empty));
            yield return alarmSystemChapterContentDataSource;
        }

        private IEnumerable<IReportValueDataSource> GetRightValues()
        {
            yield return new ReportValueDataSource(ReportingResource.StandardSettingsTwoTrigger, GetTwoTriggerValue());
            // When two-trigger is off, only the disabled row is produced and TwoTriggerTime is
            // never read.
            if (IsTwoTriggerEnabled())
            {
                yield return new ReportValueDataSource(ReportingResource.StandardSettingsTwoTriggerTime, GetTwoTriggerDuration());
            }
        }

        private string GetTwoTriggerDuration()
        {
            // The time is shown as TwoTriggerTime's default ToString text, with no unit added
            // here.
            return mainSecurityArea.Value.TwoTriggerTime.ToString();
        }

        private string GetTwoTriggerValue()
        {
            if (IsTwoTriggerEnabled() == false)
            {
                return ReportingResource.ReportValueDisabled;
            }
            return ReportingResource.ReportValueEnabled;
        }

        private bool IsTwoTriggerEnabled()
        {
            return mainSecurityArea.Value.TwoTrigger;
        }
    }
}

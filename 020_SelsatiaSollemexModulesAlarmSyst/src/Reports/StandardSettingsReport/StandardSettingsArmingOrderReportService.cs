/*
 * Yields exactly one arming-order block for the standard settings report. The header sits on the
 * left, and the arming-order state plus an empty-text entry sit on the right. The state is read
 * from the main security area each time the result is enumerated.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class StandardSettingsArmingOrderReportService : IStandardSettingsArmingOrderReportService
    {
        readonly ISecurityAreaService securityAreaService;
        
        public StandardSettingsArmingOrderReportService(ISecurityAreaService securityAreaService)
        {
            this.securityAreaService = securityAreaService;
        }

        public IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData()
        {
            yield return new AlarmSystemChapterContentDataSource { Left = { new ReportValueDataSource(ReportingResource.StandardSettingsArmingOrderHeader, 0) }, Right = { new ReportValueDataSource(ReportingResource.StandardSettingsArmingOrder, ArmingOrderValue(), 0), new ReportValueDataSource(string.Empty, 0) } };
        }

        /// <summary>
        /// An ArmingOrder of 0 reports Active; any other value, for example 2, reports Inactive.
        /// </summary>
        string ArmingOrderValue()
        {
            if (securityAreaService.GetMainSecurityArea().ArmingOrder != 0)
            {
                return ReportingResource.ReportValueInactive;
            }

            return ReportingResource.ReportValueActive;
        }
    }
}

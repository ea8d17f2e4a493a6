/*
 * Offers a scenes report and a timers report, each only when its data source holds entries; as an
 * iterator, the method creates each source only when enumeration reaches it.
 */
namespace Sollemex.GdsChannels.Common
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Ui.Reports;
    using Selsatia.Sollemex.Universal.Extensions;
    using Scenes.Reports;
    using Timer.Reports;

    public class GdsChannelsReportService : IModuleReportService
    {
        public IEnumerable<IReportInformation> GetModuleReportInformation()
        {
            var sceneReportDataSource = new ScenesReportDataSource();

            if (sceneReportDataSource.SceneInformation.Any())
            {
                // The Lazy wrapper defers building the report data until Value is read, and it
                // reuses the source already checked above.
                yield return new ReportInformation(new ScenesReport(), new Lazy<IReportData>(() => new ReportData(null, sceneReportDataSource)), ReportType.Scenes);
            }

            var timerReportDataSource = new TimersReportDataSource();
            if (timerReportDataSource.TimerInformation.Any())
            {
                yield return new ReportInformation(new TimersReport(), new Lazy<IReportData>(() => new ReportData(null, timerReportDataSource)), ReportType.Timers);
            }
        }
    }
}

/*
 * Produces one report chapter through GetReportData and exposes an integer Order alongside it.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports
{
  public interface IAlarmSystemReportDataService
  {
    int Order { get; }
    IAlarmSystemChapterDataSource GetReportData();
  }
}

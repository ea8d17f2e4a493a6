namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

  /// <summary>
  /// Gets the report data.
  /// </summary>
  public interface IStandardSettingsArmingOrderReportService
  {
    /// <summary>
    /// Gets the report data.
    /// </summary>
    IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData();
  }
}

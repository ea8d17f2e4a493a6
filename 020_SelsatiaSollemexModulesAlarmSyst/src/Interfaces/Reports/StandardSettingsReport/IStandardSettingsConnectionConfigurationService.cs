namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

  /// <summary>
  /// Gets the data for communication.
  /// </summary>
  public interface IStandardSettingsConnectionConfigurationService
  {
    /// <summary>
    /// Gets the report data.
    /// </summary>
    IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData();
  }
}

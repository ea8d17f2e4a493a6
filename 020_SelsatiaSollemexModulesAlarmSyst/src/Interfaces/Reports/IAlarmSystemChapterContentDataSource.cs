/*
 * Chapter content whose report values are split into Left and Right lists, matching the chapter's
 * two column headers.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports
{
  using System.Collections.Generic;
  using Selsatia.Sollemex.Core.Contracts.Reports;

  public interface IAlarmSystemChapterContentDataSource : IAlarmSystemContentDataSource
  {
    IList<IReportValueDataSource> Left { get; }
    IList<IReportValueDataSource> Right { get; }
  }
}

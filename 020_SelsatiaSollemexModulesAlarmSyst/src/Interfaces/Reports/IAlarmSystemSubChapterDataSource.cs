/*
 * Sub-chapter with its own sub-header grouping chapter content items; it is itself content, so it
 * can sit inside a chapter.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports
{
  using System.Collections.Generic;

  public interface IAlarmSystemSubChapterDataSource : IAlarmSystemContentDataSource
  {
    string SubHeader { get; }
    IEnumerable<IAlarmSystemChapterContentDataSource> Content { get; }
  }
}

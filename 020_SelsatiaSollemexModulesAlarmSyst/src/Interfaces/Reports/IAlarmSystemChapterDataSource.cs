/*
 * One report chapter: header text and bitmap, an Order value, left and right column headers, and
 * content items.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports
{
  using System.Collections.Generic;
  using System.Drawing;

  public interface IAlarmSystemChapterDataSource
  {
    string Header { get; }
    int Order { get; }
    Bitmap HeaderImage { get; }
    string LeftHeader { get; }
    string RightHeader { get; }
    IEnumerable<IAlarmSystemContentDataSource> Content { get; }
  }
}

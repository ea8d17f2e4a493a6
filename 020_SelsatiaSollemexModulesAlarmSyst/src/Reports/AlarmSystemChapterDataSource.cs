/*
 * Holds one alarm-system chapter's header, sort order, header image, column headers and content
 * entries; all setters are internal, so only code within the same assembly can fill it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlarmSystemChapterDataSource : IAlarmSystemChapterDataSource
    {
        public string Header { [ExcludeFromCodeCoverage] get; internal set; }
        public int Order { [ExcludeFromCodeCoverage] get; internal set; }
        public Bitmap HeaderImage { [ExcludeFromCodeCoverage] get; internal set; }
        public string LeftHeader { get; internal set; }
        public string RightHeader { get; internal set; }
        public IEnumerable<IAlarmSystemContentDataSource> Content { [ExcludeFromCodeCoverage] get; internal set; }
    }
}

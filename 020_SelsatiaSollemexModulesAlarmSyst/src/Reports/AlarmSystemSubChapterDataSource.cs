/*
 * Data item for one sub-chapter: a heading plus its content items, which the subgroup report
 * groups by SubHeader and renders as a nested report.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlarmSystemSubChapterDataSource : IAlarmSystemSubChapterDataSource, IAlarmSystemContentDataSource
    {
        public string SubHeader { get; internal set; }

        public IEnumerable<IAlarmSystemChapterContentDataSource> Content { get; internal set; }
    }
}

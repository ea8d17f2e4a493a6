/*
 * A two-column report entry whose Left and Right lists start empty and are filled by callers such
 * as the alarm components report, with IsGrey as a plain settable flag.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlarmSystemChapterContentDataSource : IGenericReportSource, IAlarmSystemChapterContentDataSource
    {
        [ExcludeFromCodeCoverage]
        public AlarmSystemChapterContentDataSource()
        {
            Left = new List<IReportValueDataSource>();
            Right = new List<IReportValueDataSource>();
        }

        public IList<IReportValueDataSource> Left { get; }
        public IList<IReportValueDataSource> Right { get; }
        public bool IsGrey { [ExcludeFromCodeCoverage] get; [ExcludeFromCodeCoverage] set; }
    }
}

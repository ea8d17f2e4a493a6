/*
 * Holds two lists of value rows, Left and Right. Both are created empty in the constructor, so
 * they are never null. The parameterless constructor sets IsGrey to false.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources
{
    public class GenericReportSource : IGenericReportSource
    {
        public GenericReportSource() : this(false) { }
        public GenericReportSource(bool isGrey)
        {
            Left = new List<IReportValueDataSource>();
            Right = new List<IReportValueDataSource>();
            IsGrey = isGrey;
        }

        public IList<IReportValueDataSource> Left { get; }
        public IList<IReportValueDataSource> Right { get; }
        public bool IsGrey { get; set; }
    }
}

/*
 * A report source that adds three read-only members: the data points used, plus a value type and a
 * name as strings.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Reports.ReportDataSources;

namespace Selsatia.Sollemex.Core.Interfaces.Reports
{
    public interface IInternalDataPointReportDataSource: IReportSource
    {
        IEnumerable<ReportedInternalDataPoint> UsedDataPoints { get; }
        string ValueType { get; }
        string Name { get; }
    }
}

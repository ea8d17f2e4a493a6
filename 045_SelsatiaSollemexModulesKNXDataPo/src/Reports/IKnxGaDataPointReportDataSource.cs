/*
 * Report source for one KNX group address data point: its name, write and read addresses, data
 * types and the data points using it.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Reports
{
    public interface IKnxGaDataPointReportDataSource : IReportSource
    {
        IEnumerable<ReportedUsedKnxGaDataPoint> UsedDataPoints { get; }

        string Name { get; }

        string WriteGa { get; }

        string ReadGa { get; }

        string DataType { get; }

        string DataTypeKnx { get; }
    }
}

/*
 * Report source contract describing one data point by name, type, sub type and value type,
 * together with a list of reported device data points.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    using Selsatia.Sollemex.Core.Contracts.Reports;

    public interface IDeviceDataPointReportDataSource : IReportSource
    {
        IEnumerable<ReportedDeviceDataPoint> UsedDataPoints { get; }

        string SubType { get; }

        string ValueType { get; }

        string DataPointType { get; }

        string DatapointName { get; }
    }
}

/*
 * Declares the read-only data a device report source supplies on top of IReportSource: an
 * enumerable of ReportedDevice entries plus name, MAC, IP, firmware and type strings.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    public interface IDevicesReportSource : IReportSource
    {
        IEnumerable<ReportedDevice> Devices { get; }
        string Name { get; }
        string MacAddress { get; }
        string IpAddress { get; }
        string FirmwareVersion { get; }
        string Type { get; }
    }
}

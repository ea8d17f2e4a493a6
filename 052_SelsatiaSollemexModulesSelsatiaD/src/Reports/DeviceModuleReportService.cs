/*
 * Lists the reports the device module can offer. The devices report is included only when at least
 * one device exists, and the data-point report only when at least one used data point is found.
 * Both sources are created lazily, so these checks run again each time the sequence is enumerated.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    /// <summary>
    /// Provides all available <see cref="ReportInformation"/> services for the device module.
    /// </summary>
    public class DeviceModuleReportService : IModuleReportService
    {
        #region IModuleReportService Members

        /// <inheritdoc />
        public IEnumerable<IReportInformation> GetModuleReportInformations()
        {
            var devicesDataSource = new DevicesReportDataSource();

            if (devicesDataSource.Devices.Any())
            {
                yield return new ReportInformation<SelsatiaDeviceReport>(devicesDataSource, ReportType.DevicesReport);
            }

            var dataPointDataSource = new DeviceDataPointReportDataSource();

            // Any ends the repository walk at the first used data point, so the emptiness check
            // does not traverse every device.
            if (dataPointDataSource.UsedDataPoints.Any())
            {
                yield return new ReportInformation<DeviceDataPointReport>(dataPointDataSource, ReportType.DeviceDataPointReport);
            }
        }

        #endregion
    }
}

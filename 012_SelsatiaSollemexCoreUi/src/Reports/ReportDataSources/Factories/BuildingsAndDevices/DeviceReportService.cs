/*
 * Appends one GenericReportSource per device associated with a location, sorted by device name and
 * shaded grey on every other row. Each source has a Left and a Right column of
 * ReportValueDataSource rows. The left column holds name, firmware, hardware revision, article
 * number and MAC address. The right column holds the pairing or commissioning status and the IP
 * configuration. Devices without a DeviceId are reported as not paired and get neither MAC nor IP
 * rows.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public class DeviceReportService : IDeviceReportService
    {
        private readonly IRepositoryFactory repositoryFactory;

        private readonly IPackageDisplayInformationService displayInformationService;

        public DeviceReportService(IRepositoryFactory repositoryFactory, IPackageDisplayInformationService displayInformationService)
        {
            this.repositoryFactory = repositoryFactory;
            this.displayInformationService = displayInformationService;
        }

        /// <summary>
        /// Opens its own repository for each call. Nothing is added when the location has no
        /// associated devices.
        /// </summary>
        public void Add(ILocationModel child, IList<IGenericReportSource> devicesReportSources)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var devices = repository.GetAssociatedEntities<IPhysicalDeviceModel>(child, global::Selsatia.Sollemex.Universal.Types.QualifiedName.Devices);
                if (devices.Any())
                {
                    // The assignment inside the call flips the flag before it is passed, so the
                    // first device is grey, the second is not, the third is grey again, and so on.
                    var isZebraStriped = false;
                    foreach (var device in devices.OrderBy(d => d.EntityName))
                    {
                        var displayInformation = this.displayInformationService.GetDisplayInformation(device.PackageId);
                        devicesReportSources.Add(this.GetDeviceReport(device, displayInformation, isZebraStriped = !isZebraStriped));
                    }
                }
            }
        }

        private GenericReportSource GetDeviceReport(IPhysicalDeviceModel device, IPackageDisplayInformation displayInformation, bool isGrey)
        {
            
            // Rows are appended in display order, so the order of the Add calls below sets the
            // layout.
            var reportSource = new GenericReportSource { IsGrey = isGrey };
            reportSource.Left.Add(new ReportValueDataSource(device.EntityName, 0));
            reportSource.Left.Add(new ReportValueDataSource()); // Empty row
            reportSource.Left.Add(new ReportValueDataSource(ReportingResource.DeviceFirmware + " "
                                                            + device.FirmwareVersion, 0));

            // The hardware revision row appears only when the package display information has a
            // suffix that differs from string.Empty.
            if (displayInformation.Suffix != string.Empty)
            {
                reportSource.Left.Add(
                    new ReportValueDataSource(ReportingResource.HardwareRevision + " " + displayInformation.Suffix, 0));
            }

            // A device without a DeviceId counts as unpaired. It gets the article number, a "not
            // paired" status and a closing blank row, and returns early, so no MAC, download
            // status or IP rows are added.
            if (String.IsNullOrEmpty(device.DeviceId))
            {
                reportSource.Left.Add(new ReportValueDataSource(ReportingResource.DeviceArtNr + ": " + device.ProductInformation.ProductNumber, 0));
                reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceNotPaired, 0));
                reportSource.Left.Add(new ReportValueDataSource(string.Empty, 0));
                return reportSource;
            }

            // Paired devices show the last download time, or "not yet commissioned" when
            // LastDownload has no value.
            reportSource.Right.Add(!device.LastDownload.HasValue
                ? new ReportValueDataSource(ReportingResource.DeviceNotYetCommissioned, 0)
                : new ReportValueDataSource(ReportingResource.DeviceLastDownload + ": " + device.LastDownload, 0));

            reportSource.Left.Add(new ReportValueDataSource(ReportingResource.DeviceMacAddressDescription + ": " + device.MacAddress, 0));
            reportSource.Left.Add(new ReportValueDataSource(ReportingResource.DeviceArtNr + ": " + device.ProductInformation.ProductNumber, 0));
            // Adds rows only to the right column, so the left and right columns may end up with
            // different row counts.
            this.AddIpConfiguration(reportSource, device);

            // Both columns end with a blank row to leave space before the next device.
            reportSource.Left.Add(new ReportValueDataSource(string.Empty, 0)); // Empty space at end
            reportSource.Right.Add(new ReportValueDataSource(string.Empty, 0));
            return reportSource;
        }

        private void AddIpConfiguration(GenericReportSource reportSource, IPhysicalDeviceModel device)
        {
            // A missing IpConfiguration is treated as not set by DHCP. Static IP details are only
            // listed when an address is set; otherwise nothing at all is added to the right column.
            if (device.IpConfiguration?.Dhcp == true)
            {
                reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceIpSetByDhcp, 0));
            }
            else
            {
                if (!string.IsNullOrEmpty(device.IpConfiguration?.IpAddress))
                {
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceIpSetManually, 0));
                    reportSource.Right.Add(new ReportValueDataSource());
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceLastKnownIpHeader, 0));
                    // The label/value rows use the four-argument constructor with 1, while the
                    // headings above use 0.
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceLastKnownIp, device.IpConfiguration.IpAddress, 1, ""));
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceSubNetMask, device.IpConfiguration.SubnetMask, 1, ""));
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceDefaultGateway, device.IpConfiguration.DefaultGateway, 1, ""));
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceDns, device.IpConfiguration.PrimaryDns, 1, ""));
                    reportSource.Right.Add(new ReportValueDataSource(ReportingResource.DeviceDnsSecondary, device.IpConfiguration.SecondaryDns, 1, ""));
                }
            }
        }
    }
}

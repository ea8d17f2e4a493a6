/*
 * Supplies the devices report as a deferred projection that wraps every device model from the
 * all-devices provider in a report row, plus resource strings for the report's captions and
 * header.
 */
using System;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports
{
    /// <summary>
    /// Represents a <see cref="IReportSource"/> implementation for all devices.
    /// </summary>
    public class DevicesReportDataSource : IDevicesReportSource
    {
        /// <summary>
        /// The all devices collection provider.
        /// </summary>
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="DevicesReportDataSource"/> instance.
        /// </summary>
        public DevicesReportDataSource()
        {
            // The provider is resolved once through the service locator, which must already be
            // configured with an Autofac component context when this instance is created.
            this.allDevicesCollectionProvider = ServiceLocator.Current.GetInstance<Autofac.IComponentContext>().Resolve<IAllDevicesCollectionProvider>();

        }

        #endregion

        #region IDevicesReportSource Members

        /// <inheritdoc/>
        public IEnumerable<ReportedDevice> Devices
        {
            // OfType drops any entry that is not an IDeviceModel, nulls included. Select is
            // deferred, so every enumeration queries the provider again and builds new
            // ReportedDevice wrappers without caching.
            get { return this.allDevicesCollectionProvider.GetAllDevices().OfType<IDeviceModel>().Select(d => new ReportedDevice(d)); }
        }

        #endregion

        #region IReportSource Members

        /// <inheritdoc/>
        public string Name 
        {
            get { return Resources.ReportingName; } 
        }
        
        /// <inheritdoc/>
        public string MacAddress 
        {
            get { return Resources.ReportingMacAddress; } 
        }
        
        /// <inheritdoc/>
        public string IpAddress 
        {
            get { return Resources.ReportingIpAddress; } 
        }
        
        /// <inheritdoc/>
        public string FirmwareVersion 
        {
            get { return Resources.ReportingFirmwareVersion; }
        }
        
        /// <inheritdoc/>
        public string Type 
        {
            get { return Resources.ReportingType; } 
        }

        /// <inheritdoc/>
        public string ReportHeader
        {
            get { return Resources.DevicesReportHeader; }
        }

        /// <inheritdoc/>
        public string Bookmark
        {
            // The bookmark reuses the header text, so the two always match.
            get { return this.ReportHeader; }
        }
        
        #endregion
    }
}

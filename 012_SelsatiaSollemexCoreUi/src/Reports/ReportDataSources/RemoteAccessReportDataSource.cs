/*
 * Holds the data for the remote-access report. It has label and value pairs for the portal, VPN
 * and SDA sections, plus the flags PortalStatusBool, VpnStatusBool and SdaStatusBool.
 * RemoteAccessReportInformationFactory fills it and passes it on inside a one-element list.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;
using System.Collections.Generic;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources
{
    public class RemoteAccessReportDataSource : IReportSource
    {
        public RemoteAccessReportDataSource()
        {
            // ReportSources is created empty here and has no setter, so it is never null.
            ReportSources = new List<InstanceReportSource>();  
        }
        public string SelsatiaPortalLabel { get; set; }
        public string Bookmark { get; set; }

        public string ReportHeader { get; set; } 

        public List<InstanceReportSource> ReportSources { get; }
        public string PortalPassword { get; set; }
        public string PortalServer { get; set; }
        public string PortalHostName { get; set; }
        public string VpnUserPort { get; set; }
        public string VpnInstallerPort { get; set; }
        public string VpnServerName { get; set; }
        public string HostnameLabel { get; set; }
        public string PortalPasswordLabel { get; set; }
        public string UpdateIntervalLabel { get; set; }
        
        public string VpnServerLabel { get; set; }
        public string VpnServerNameLabel { get; set; }
        public string VpnUserPortLabel { get; set; }
        public string VpnInstallerPortLabel { get; set; }
        public string PortalStatus { get; set; }
        public string PortalStatusLabel { get; set; }
        public string PortalServerLabel { get; set; }

        public string VpnStatusLabel { get; set; }
        public string VpnStatus { get; set; }
        public bool PortalStatusBool { get; set; }
        public bool VpnStatusBool { get; set; }
        public bool SdaStatusBool { get; set; }
        public string SecureDeviceAccessLabel { get; set; }
        public string SdaDeviceNameLabel { get; set; }
        public string SdaDeviceName { get; set; }
        public string SdaAuthenticationKeyLabel { get; set; }
        public string SdaAuthenticationKey { get; set; }
    }
}

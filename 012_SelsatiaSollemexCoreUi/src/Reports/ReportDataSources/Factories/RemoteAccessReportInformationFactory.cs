/*
 * Builds the remote-access report entry: Create passes a new RemoteAccessReport and a Lazy
 * wrapping CreateRemoteAccessReportDataSource to createReport with ReportType.RemoteAccess. The
 * project and its system settings are read only when the data is first requested. That method
 * wraps one RemoteAccessReportDataSource in a list and hands it to createReportData, together with
 * a "Header" entry made by chapterFactory. The source always gets localized labels. Project and
 * SDA values are added only when one SDA system settings object that implements
 * ISdaConfigurationSettings is found; otherwise an error is logged and the source is still
 * returned through MapProperties.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources;
using Selsatia.Sollemex.Core.Ui.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Telerik.Reporting;
using Selsatia.Sollemex.Universal.Logging;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories
{
    public class RemoteAccessReportInformationFactory : IRemoteAccessReportInformationFactory
    {
        private readonly Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport;
        /// <summary>
        /// Takes the parameter dictionary and the data object and builds the report data from them.
        /// Here the data object is the list of sources.
        /// </summary>
        private readonly Func<IDictionary<string, object>, object, IReportData> createReportData;
        private readonly IChapterFactory chapterFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// The logger is static and shared by all instances. The shown code writes to it only when
        /// no SDA settings are found.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(RemoteAccessReportInformationFactory));

        public RemoteAccessReportInformationFactory(Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport,Func<IDictionary<string, object>, object, IReportData> createReportData, IChapterFactory chapterFactory, ICurrentProjectProvider provider)
        {
            this.createReport = createReport;
            this.createReportData = createReportData;
            this.chapterFactory = chapterFactory;
            currentProjectProvider = provider;
        }

        public IReportInformation Create()
        {
            return createReport.Invoke(new RemoteAccessReport(), new Lazy<IReportData>(CreateRemoteAccessReportDataSource), ReportType.RemoteAccess);
        }

        private IReportData CreateRemoteAccessReportDataSource()
        {
            // The list always holds exactly one element. The list itself, not the single source,
            // is passed on as the data object.
            IList<RemoteAccessReportDataSource> remoteAccessReportDataSourceImages = new List<RemoteAccessReportDataSource>();
           
            remoteAccessReportDataSourceImages.Add(CreateGeneralReportSource());

            // The "Header" entry is the chapter text that chapterFactory builds from the localized
            // RemoteAccess string.
            return createReportData.Invoke(new Dictionary<string, object> {
                {"Header", chapterFactory.CreateText(Resources.Resources.RemoteAccess)}
            }, remoteAccessReportDataSourceImages);
        }

        private void SetLabels(RemoteAccessReportDataSource remoteAccessReportDataSource)
        {
            remoteAccessReportDataSource.SelsatiaPortalLabel = Properties.Resources.ReportingSelsatiaDevicePortalLabel;
            remoteAccessReportDataSource.VpnServerLabel = Properties.Resources.ReportingVpnStatusLabel;
            remoteAccessReportDataSource.HostnameLabel = Properties.Resources.ReportingHostNameLabel;
            remoteAccessReportDataSource.PortalStatusLabel = Properties.Resources.ReportingSelsatiaDevicePortalActiveStatusLabel;
            remoteAccessReportDataSource.PortalServerLabel = Properties.Resources.ReportingSelsatiaDevicePortalServerLabel; 
            remoteAccessReportDataSource.PortalPasswordLabel = Properties.Resources.ReportingPortalPasswordLabel;
            remoteAccessReportDataSource.UpdateIntervalLabel = Properties.Resources.ReportingUpdateIntervalLabel;
            remoteAccessReportDataSource.VpnStatusLabel = Properties.Resources.ReportingVpnStatusLabel;
            remoteAccessReportDataSource.VpnServerNameLabel = Properties.Resources.ReportingVpnServerNameLabel;
            remoteAccessReportDataSource.VpnUserPortLabel = Properties.Resources.ReportingVpnUserLabel;
            remoteAccessReportDataSource.VpnInstallerPortLabel = Properties.Resources.ReportingInstallerLabel;
            remoteAccessReportDataSource.SecureDeviceAccessLabel = Properties.Resources.SecureDeviceAccessLabel;
            remoteAccessReportDataSource.SdaDeviceNameLabel = Properties.Resources.SdaDeviceNameLabel;
            remoteAccessReportDataSource.SdaAuthenticationKeyLabel = Properties.Resources.SdaAuthenticationKeyLabel;
        }

        /// <summary>
        /// Portal and VPN values come from the project, the SDA values from the SDA configuration.
        /// Each status is stored both as localized text and as a bool.
        /// </summary>
        private void SetValues(RemoteAccessReportDataSource remoteAccessReportDataSource, IProjectModel project, ISdaConfigurationSettings sdaConfiguration)
        {
            remoteAccessReportDataSource.PortalStatus = project.UseSelsatiaPortal ? Properties.Resources.ReportingSelsatiaDevicePortalActiveStatus : Properties.Resources.ReportingSelsatiaDevicePortalInActiveStatus;
            remoteAccessReportDataSource.PortalStatusBool = project.UseSelsatiaPortal;
            remoteAccessReportDataSource.VpnStatus = project.UseOpenVPN ? Properties.Resources.ReportingVpnActive : Properties.Resources.ReportingVpnInactive;
            remoteAccessReportDataSource.VpnStatusBool = project.UseOpenVPN;
            remoteAccessReportDataSource.VpnServerName = project.VpnServerName;

            // The authentication key field is filled with SdaAuthorizationKeyName from the
            // configuration.
            remoteAccessReportDataSource.SdaAuthenticationKey = sdaConfiguration.SdaAuthorizationKeyName;
            remoteAccessReportDataSource.SdaDeviceName = sdaConfiguration.SdaDeviceName;
            remoteAccessReportDataSource.SdaStatusBool = sdaConfiguration.IsSdaActive;
        }

        private RemoteAccessReportDataSource CreateGeneralReportSource()
        {
            // The project is needed for SetValues, for the log message and for the final mapping.
            var project = currentProjectProvider.GetCurrentOpenedProject();
            var remoteAccessReportDataSource = new RemoteAccessReportDataSource();

            SetLabels(remoteAccessReportDataSource);
            // SingleOrDefault throws if more than one Sda system is present. An
            // Sda system that does not implement ISdaConfigurationSettings is treated as
            // missing.
            var sda = currentProjectProvider.GetSystemsSettings().SingleOrDefault(system => system.SystemType == SystemTypeEnum.Sda) as ISdaConfigurationSettings;
            // When no SDA settings are found, SetValues is skipped entirely. PortalStatus,
            // VpnStatus and VpnServerName then stay unset too, not only the SDA fields.
            if (sda != null) 
                SetValues(remoteAccessReportDataSource, project, sda);
            else
                Log.Error($"Could not find SDA project part (system settings) for project '{project.EntityName}'.");

            // Mapping runs in both branches, so a source without values is still returned.
            return project.MapProperties(remoteAccessReportDataSource);
        }
    }
}

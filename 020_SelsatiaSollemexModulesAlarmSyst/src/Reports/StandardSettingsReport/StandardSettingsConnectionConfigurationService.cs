/*
 * Builds the connection part of the standard settings report as a single content block: a header
 * on the left and, on the right, an enabled/disabled row for PSTN, GSM and Ethernet in that order,
 * each followed by its detail rows and a blank spacer. The alarm subdevice is looked up only once,
 * on first use, and every helper then reads that cached model. GetReportData checks it for null
 * before calling any helper. The helpers dereference it without their own checks, so they must
 * only be reached from that guarded path. When no alarm subdevice exists, the report sequence is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class StandardSettingsConnectionConfigurationService : IStandardSettingsConnectionConfigurationService
    {
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;
        /// <summary>
        /// Lazy runs GetSubDeviceModel on the first access to Value and caches the result,
        /// including a null result, for the lifetime of this instance.
        /// </summary>
        private readonly Lazy<IAlarmSystemSubDeviceModel> alarmSystemSubDeviceModel;
        public StandardSettingsConnectionConfigurationService(IDevicesCollectionProvider allDeviceProvider, IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            alarmSystemSubDeviceModel = new Lazy<IAlarmSystemSubDeviceModel>(() =>
                GetSubDeviceModel(allDeviceProvider));
        }

        /// <summary>
        /// This is an iterator, so the device lookup and all row building happen only when the
        /// caller enumerates it; at most one block is yielded.
        /// </summary>
        public IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData()
        {
            // This null check guards every helper below, because each of them reads
            // Value.ActivatePstn, ActivateGsm or ActivateEth directly.
            if (alarmSystemSubDeviceModel.Value != null)
            {
                var alarmSystemChapterContentDataSource = new AlarmSystemChapterContentDataSource
                {
                    Left = { reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsConnectionConfigurationHeader) }
                };

                // Rows are appended to Right in call order, so PSTN, GSM and Ethernet appear in
                // exactly this sequence, each section closed by a blank row.
                AddPstnSettings(alarmSystemChapterContentDataSource);

                // An empty-text row acts as a visual separator between channel sections.
                alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(string.Empty));

                AddGsmSettings(alarmSystemChapterContentDataSource);

                alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(string.Empty));

                AddEthSettings(alarmSystemChapterContentDataSource);

                alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(string.Empty));

                yield return alarmSystemChapterContentDataSource;
            }
        }

        private void AddEthSettings(AlarmSystemChapterContentDataSource alarmSystemChapterContentDataSource)
        {
            // Ethernet contributes only its enabled/disabled row; it has no detail rows.
            alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory
                .Create(ReportingResource.StandardSettingsEth, GetReportingValue(alarmSystemSubDeviceModel.Value.ActivateEth)));
        }

        private void AddGsmSettings(AlarmSystemChapterContentDataSource alarmSystemChapterContentDataSource)
        {
            alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsGsm, GetReportingValue(alarmSystemSubDeviceModel.Value.ActivateGsm)));
            // Detail rows are placed directly after the GSM main row, and GetGsmSubSettings yields
            // nothing when GSM is off.
            foreach (var registeredComponent in GetGsmSubSettings())
            {
                alarmSystemChapterContentDataSource.Right.Add(registeredComponent);
            }
        }

        private void AddPstnSettings(AlarmSystemChapterContentDataSource alarmSystemChapterContentDataSource)
        {
            alarmSystemChapterContentDataSource.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsPstn, GetReportingValue(alarmSystemSubDeviceModel.Value.ActivatePstn)));
            // Adds the PSTN detail rows; GetPstnSubSettings yields nothing when PSTN is off.
            foreach (var registeredComponent in GetPstnSubSettings())
            {
                alarmSystemChapterContentDataSource.Right.Add(registeredComponent);
            }
        }

        /// <summary>
        /// Detail rows depend on the switches in turn: nothing if GSM is off, and four rows (SIM
        /// PIN, voice, SMS, mobile data) if it is on. Mobile data adds a configuration-mode row,
        /// and manual configuration adds eleven more. For example, GSM on with data on and
        /// automatic configuration gives 5 rows, while manual configuration gives 16. Each detail
        /// row passes 1 as the extra Create argument, unlike the main channel rows.
        /// </summary>
        private IEnumerable<IReportValueDataSource> GetGsmSubSettings()
        {
            if (alarmSystemSubDeviceModel.Value.ActivateGsm)
            {
                // The SIM PIN is reported as the stored string, not mapped through
                // GetReportingValue.
                yield return reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsGsmSimPin, alarmSystemSubDeviceModel.Value.GsmConfiguration.GsmSimPin, 1);
                yield return reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsGsmConnectionTypeVoice, GetReportingValue(alarmSystemSubDeviceModel.Value.GsmConfiguration.VoiceEnable), 1);
                yield return reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsGsmConnectionTypeSms, GetReportingValue(alarmSystemSubDeviceModel.Value.GsmConfiguration.SMSEnable), 1);
                yield return reportValueDataSourceFactory.Create
                    (ReportingResource.StandardSettingsGsmConnectionTypeMobileData, GetReportingValue(alarmSystemSubDeviceModel.Value.GsmConfiguration.DataEnable), 1);
                // The configuration-mode row and the manual details below are only produced when
                // mobile data is enabled.
                if (alarmSystemSubDeviceModel.Value.GsmConfiguration.DataEnable)
                {
                    yield return reportValueDataSourceFactory.Create(
                        ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfiguration, 
                        GetMobileConnectionConfiguration(alarmSystemSubDeviceModel.Value.GsmConfiguration), 1);
                    // Manual connection parameters are listed only when automatic configuration is
                    // off; with automatic configuration only the mode row appears.
                    if (alarmSystemSubDeviceModel.Value.GsmConfiguration.AutomaticConfiguration == false)
                    {
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationApnName, alarmSystemSubDeviceModel.Value.GsmConfiguration.APN, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationProxyIp, alarmSystemSubDeviceModel.Value.GsmConfiguration.ProxyIp, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationProxyPort, alarmSystemSubDeviceModel.Value.GsmConfiguration.ProxyPort, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationUserName, alarmSystemSubDeviceModel.Value.GsmConfiguration.UserName, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationPassword, alarmSystemSubDeviceModel.Value.GsmConfiguration.Password, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationServerIp, alarmSystemSubDeviceModel.Value.GsmConfiguration.ServerIp, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationMcc, alarmSystemSubDeviceModel.Value.GsmConfiguration.MCC, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationMnc, alarmSystemSubDeviceModel.Value.GsmConfiguration.MNC, 1);
                        // The APN protocol enum is turned into display text through
                        // GetApnProtocolValue instead of being written raw.
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationApnProtocol,
                            GetApnProtocolValue(alarmSystemSubDeviceModel.Value.GsmConfiguration.CurrentApnProtocol), 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationModuleIpAddress,
                            alarmSystemSubDeviceModel.Value.GsmConfiguration.GsmModuleIp, 1);
                        yield return reportValueDataSourceFactory.Create(
                            ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationModulePort,
                            alarmSystemSubDeviceModel.Value.GsmConfiguration.GsmModulePort, 1);
                    }
                }
            }
        }

        private string GetApnProtocolValue(ApnProtocol gsmConfigurationCurrentApnProtocol)
        {
            // Delegates to the shared enum converter so the protocol appears under its friendly
            // report name.
            return EnumToFriendlyNameReportConverter.Convert(gsmConfigurationCurrentApnProtocol);
        }

        /// <summary>
        /// Chooses between the automatic and manual resource texts using the AutomaticConfiguration
        /// flag.
        /// </summary>
        private string GetMobileConnectionConfiguration(IGsmConfiguration gsmConfiguration)
        {
            if (gsmConfiguration.AutomaticConfiguration)
            {
                return ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationAutomatic;
            }
            return ReportingResource.StandardSettingsGsmConnectionTypeMobileConnectionConfigurationManual;
        }

        /// <summary>
        /// Yields the external call prefix as a single row only when PSTN is active, and nothing
        /// otherwise.
        /// </summary>
        private IEnumerable<IReportValueDataSource> GetPstnSubSettings()
        {
            if (alarmSystemSubDeviceModel.Value.ActivatePstn)
            {
                yield return reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsPstnExternalCallPrefix, alarmSystemSubDeviceModel.Value.ExternalCallPrefix, 1);
            }
        }

        /// <summary>
        /// Maps a flag to the localized enabled/disabled text used for every on/off row in this
        /// section.
        /// </summary>
        private string GetReportingValue(bool value)
        {
            if (value == false)
            {
                return ReportingResource.ReportValueDisabled;
            }
            return ReportingResource.ReportValueEnabled;
        }

        /// <summary>
        /// Same selection rule as elsewhere: the first subdevice of the first physical device whose
        /// system type is Alarm, or null when no device matches or it has no subdevices.
        /// </summary>
        private IAlarmSystemSubDeviceModel GetSubDeviceModel(IDevicesCollectionProvider devicesCollectionProvider)
        {
            return devicesCollectionProvider
                .GetPhysicalDeviceWithSubDeviceBy<IAlarmSystemSubDeviceModel>(pdm => SystemTypeEnum.Alarm.Equals(pdm.SystemType), sdm => true)
                .FirstOrDefault()?
                .Item2?.FirstOrDefault();
        }
    }
}

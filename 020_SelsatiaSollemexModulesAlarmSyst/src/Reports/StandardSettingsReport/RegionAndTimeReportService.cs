/*
 * Produces the region-and-time block of the standard settings report from the first alarm
 * sub-device found in the device collection. GetReportData fetches that model once and, when one
 * exists, yields a single content block. Its right column lists language, frequency hopping, time
 * format, date format and keypad time change, closing with an empty-text entry; if no model is
 * found it yields nothing. Each private getter turns one model property into display text, either
 * by choosing between two resource strings or through EnumToFriendlyNameReportConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports.StandardSettingsReport;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class RegionAndTimeReportService : IRegionAndTimeReportService
    {
        readonly IDevicesCollectionProvider devicesCollectionProvider;
        readonly IAlarmSystemGeneralSettingsBusinessModel alarmSystemGeneralSettingsBusinessModel;
        readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public RegionAndTimeReportService(IDevicesCollectionProvider deviceCollectionProvider, IAlarmSystemGeneralSettingsBusinessModel alarmSettingsBusinessModel, IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            alarmSystemGeneralSettingsBusinessModel = alarmSettingsBusinessModel;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            devicesCollectionProvider = deviceCollectionProvider;
        }

        /// <summary>
        /// An iterator: the device lookup runs only when the result is enumerated, and the null
        /// check means callers receive either zero or one block.
        /// </summary>
        public IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData()
        {
            IAlarmSystemSubDeviceModel model = GetAlarmSubDeviceModel();

            if (model != null)
            {
                yield return new AlarmSystemChapterContentDataSource { Left = { reportValueDataSourceFactory.Create(ReportingResource.ReportAlarmSystemRegionAndTimeHeader, 0) }, Right = { reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsSystemLanguage,GetAlarmSystemLanguage(model), 0), reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsInstallationLocationFrequencyHopping, GetFrequencyHopping(model), 0), reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsDisplayTimeFormat, GetTimeDisplayFormat(model), 0), reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsDisplayDateFormat, GetDateFormat(model), 0), reportValueDataSourceFactory.Create(ReportingResource.StandardSettingsEnableChangeTimeWithKeypad, GetKeypadCanChangetime(model), 0), reportValueDataSourceFactory.Create(string.Empty, 0) } };
            }
        }

        /// <summary>
        /// ManualTimeSettingAtKeypad false maps to Disabled, true to Enabled.
        /// </summary>
        string GetKeypadCanChangetime(IAlarmSystemSubDeviceModel alarmModel)
        {
            if (!alarmModel.ManualTimeSettingAtKeypad)
            {
                return ReportingResource.ReportValueDisabled;
            }

            return ReportingResource.ReportValueEnabled;
        }
        string GetDateFormat(IAlarmSystemSubDeviceModel alarmModel)
        {
            DateFormatType dateFormatType = alarmModel.DateDisplayFormat;
            return EnumToFriendlyNameReportConverter.Convert(dateFormatType);
        }

        string GetTimeDisplayFormat(IAlarmSystemSubDeviceModel alarmModel)
        {
            TimeFormatType timeFormatType = alarmModel.TimeDisplayFormat;
            return EnumToFriendlyNameReportConverter.Convert(timeFormatType);
        }

        /// <summary>
        /// Picks the first physical device whose SystemType equals Alarm, using a sub-device filter
        /// that accepts everything, and returns its first sub-device. Returns null when no such
        /// device exists, when its sub-device sequence is null, or when that sequence is empty.
        /// </summary>
        IAlarmSystemSubDeviceModel GetAlarmSubDeviceModel()
        {
            Tuple<IPhysicalDeviceModel, IEnumerable<IAlarmSystemSubDeviceModel>> tuple = devicesCollectionProvider.GetPhysicalDeviceWithSubDeviceBy<IAlarmSystemSubDeviceModel>(d => SystemTypeEnum.Alarm.Equals(d.SystemType), sdm => true).FirstOrDefault();

            if (tuple == null)
            {
                return null;
            }

            IEnumerable<IAlarmSystemSubDeviceModel> items = tuple.Item2;
            return items?.FirstOrDefault();
        }

        /// <summary>
        /// The flag chooses between the two installation-location labels: UseRFFrequenceHopping
        /// false gives the Russia text, true the other-countries text.
        /// </summary>
        string GetFrequencyHopping(IAlarmSystemSubDeviceModel alarmModel)
        {
            if (!alarmModel.UseRFFrequenceHopping) 
            {
                return ReportingResource.StandardSettingsInstallationLocationFrequencyHoppingRussia;
            }

            return ReportingResource.StandardSettingsInstallationLocationFrequencyHoppingOtherCountries;
        }

        /// <summary>
        /// The name lookup is delegated to the general settings business model, which receives the
        /// model's SystemLanguage value.
        /// </summary>
        string GetAlarmSystemLanguage(IAlarmSystemSubDeviceModel model)
        {
            return alarmSystemGeneralSettingsBusinessModel.GetLanguageName(model?.SystemLanguage);
        }
    }
}

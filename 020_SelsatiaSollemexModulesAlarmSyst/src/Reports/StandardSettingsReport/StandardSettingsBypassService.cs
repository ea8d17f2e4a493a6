/*
 * Yields the bypass block of the standard settings report, showing whether components are bypassed
 * during arming. The alarm sub-device is located the same way as in RegionAndTimeReportService:
 * first the physical device of system type Alarm, then its first sub-device. When none is found,
 * GetReportData yields nothing, so the report gets zero or one block.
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

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports.StandardSettingsReport
{
    public class StandardSettingsBypassService : IStandardSettingsBypassService
    {
        readonly IDevicesCollectionProvider devicesCollectionProvider;

        public StandardSettingsBypassService(IDevicesCollectionProvider allDeviceProvider)
        {
            devicesCollectionProvider = allDeviceProvider;
        }

        /// <summary>
        /// The lookup runs lazily on enumeration, and the null check keeps GetBypassComponents from
        /// receiving a null model.
        /// </summary>
        public IEnumerable<IAlarmSystemChapterContentDataSource> GetReportData()
        {
            IAlarmSystemSubDeviceModel model = GetAlarmSubDeviceModel();

            if (model != null)
            {
                yield return new AlarmSystemChapterContentDataSource
                {
                    Left =
                    {
                        new ReportValueDataSource(ReportingResource.StandardSettingsBypassHeader, 0)
                    },
                    Right =
                    {
                        new ReportValueDataSource(ReportingResource.StandardSettingsBypassComponentsDuringArming, GetBypassComponents(model), 0),
                        new ReportValueDataSource(string.Empty, 0)
                    }
                };
            }
        }

        /// <summary>
        /// BypassActive false maps to Disabled, true to Enabled.
        /// </summary>
        string GetBypassComponents(IAlarmSystemSubDeviceModel alarmSystemSubDeviceModel)
        {
            if (!alarmSystemSubDeviceModel.BypassActive)
            {
                return ReportingResource.ReportValueDisabled;
            }

            return ReportingResource.ReportValueEnabled;
        }

        /// <summary>
        /// Returns null when no Alarm device matches, when its sub-device sequence is null, or when
        /// that sequence is empty. The sub-device filter accepts every entry, so the first listed
        /// sub-device is used.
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
    }
}

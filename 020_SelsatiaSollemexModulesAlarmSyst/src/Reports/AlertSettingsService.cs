/*
 * Builds the alert-settings chapter of the alarm system report from the settings of the alarm
 * system's sub-device. GetReportData fills the chapter header and hands over a lazily evaluated
 * content sequence. When that sequence is enumerated, CreateAlertSettings looks up the alarm
 * physical device and its first alarm sub-device, then yields seven blocks in a fixed order:
 * outdoor siren, indoor siren, forwarding, fire, panic, vital and medical alarm. Each block puts
 * one label in its left list and key/value rows in its right list. An alarm block that is
 * deactivated shows a single disabled row instead of its details.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Resources.Icons;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlertSettingsService : IAlarmSystemReportDataService
    {
        /// <summary>
        /// Source of the alarm physical device and its sub-device, queried each time the chapter
        /// content is enumerated.
        /// </summary>
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        /// <summary>
        /// Resolves the security areas tied to each alarm type, which are listed under that block's
        /// affected-areas row.
        /// </summary>
        private readonly ISecurityAreaService securityAreaService;

        private readonly IChapterFactory chapterFactory;

        public AlertSettingsService(IDevicesCollectionProvider devicesCollectionProvider, ISecurityAreaService securityAreaService, IChapterFactory chapterFactory)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.securityAreaService = securityAreaService;
            this.chapterFactory = chapterFactory;
        }

        /// <summary>
        /// Sort key of this chapter, fixed at 2 and also written into the chapter data source so
        /// the service and its data source agree.
        /// </summary>
        public int Order
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Only the header fields are evaluated here; Content holds the iterator from
        /// CreateAlertSettings, so the device lookups run when the report consumer enumerates it,
        /// and again on every further enumeration.
        /// </summary>
        public IAlarmSystemChapterDataSource GetReportData()
        {
            return new AlarmSystemChapterDataSource
            {
                Header = chapterFactory.CreateText(ReportingResource.AlertSettingsHeader),
                Order = Order,
                HeaderImage = DynamicReportIcons.SelsatiaIconTilesAlarmsystem,
                LeftHeader = ReportingResource.AlertSettingsHeaderForSetting,
                RightHeader = ReportingResource.AlertSettingsHeaderForConfiguration,
                Content = CreateAlertSettings()
            };
        }

        /// <summary>
        /// Yields nothing when there is no alarm physical device or no alarm sub-device, which
        /// leaves a chapter with a header and no content; otherwise the yield order below is the
        /// order of the blocks in the report.
        /// </summary>
        private IEnumerable<AlarmSystemChapterContentDataSource> CreateAlertSettings()
        {
            var alarmSystemDevice = devicesCollectionProvider.GetPhysicalDeviceBy(pd => pd.SystemType == SystemTypeEnum.Alarm);
            if (alarmSystemDevice == null)
            {
                yield break;
            }

            // Only the first alarm sub-device is reported; any further ones are ignored.
            var setting = devicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmSystemDevice).FirstOrDefault();
            if (setting == null)
            {
                yield break;
            }

            yield return CreateOutdoorSiren(setting);
            yield return CreateIndoorSiren(setting);
            yield return CreateAlarmForwarding(setting);
            yield return CreateManualFireAlarm(setting);
            yield return CreatePanicAlarm(setting);
            yield return CreateVitalAlarm(setting);
            yield return CreateMedicalAlarm(setting);
        }

        /// <summary>
        /// Durations are printed as the raw number, a space and the unit text, so a value of 180
        /// becomes "180 " followed by the unit resource; the optical confirmation flag becomes the
        /// active or inactive label.
        /// </summary>
        private AlarmSystemChapterContentDataSource CreateOutdoorSiren(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsOutdoorSiren));

            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAcousticSignalDuration, $"{setting.AlertingOutDoorSireneAcousticSignalDuration} {ReportingResource.AlertSettingsAcousticSignalDurationUnit}"));
            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsOpticalSignalDuration, $"{setting.AlertingOutDoorSireneOpticalSignalDuration} {ReportingResource.AlertSettingsOpticalSignalDurationUnit}"));
            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsOpticalConfirmation, setting.AlertingOutDoorSireneOpticalConfirmation ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
            // Empty row that separates this block from the next; every block in this chapter ends
            // with one.
            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        private AlarmSystemChapterContentDataSource CreateIndoorSiren(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsIndoorSiren));

            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAcousticSignalDuration, $"{setting.AlertingInDoorSireneAcousticSignalDuration} {ReportingResource.AlertSettingsAcousticSignalDurationUnit}"));
            // The away-armed flag is what is reported under the trigger-on-alert label.
            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsTriggerIndoorSirenOnAlert, setting.AlertingInDoorSireneIsAwayArmed ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
            dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsIndoorSirenForPreAlarm, setting.AlertingInDoorSireneIsUsedForPreAlarm ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        private AlarmSystemChapterContentDataSource CreateAlarmForwarding(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAlarmForwarding));

            // Silent and Loud map to their own labels; any other loudness value is shown as
            // disabled.
            ReportValueDataSource alarmForwarding;
            switch (setting.FwdToOtherSaLoudnessType)
            {
                case TypeEventForwardingLoudnessType.Silent:
                    alarmForwarding = new ReportValueDataSource(ReportingResource.AlertSettingsAlarmForwardingSilent);
                    break;
                case TypeEventForwardingLoudnessType.Loud:
                    alarmForwarding = new ReportValueDataSource(ReportingResource.AlertSettingsAlarmForwardingLoud);
                    break;
                default:
                    alarmForwarding = new ReportValueDataSource(ReportingResource.ReportValueDisabled);
                    break;
            }
            dataSource.Right.Add(alarmForwarding);

            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        private AlarmSystemChapterContentDataSource CreateManualFireAlarm(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsFireAlarm));

            // When active, a pin row is followed by an affected-areas header with an empty value
            // and one row per area; when inactive, only a disabled row appears. The panic, vital
            // and medical blocks have the same shape.
            if (setting.FireAlarmActivated)
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsPinCode, setting.FireAlarmPinCode));
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAffectedSecurityAreas, string.Empty));
                // Areas are looked up by the fire-alarm qualified name; each alarm block passes
                // its own name, so each lists its own areas.
                var securityAreas = securityAreaService.GetAssociatedZonesByName<ISecurityAreaModel>(setting, QualifiedName.FireAlarmSecurityAreas);
                PrintSecurityAreas(dataSource.Right, securityAreas);
            }
            else
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.ReportValueDisabled));
            }

            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        private AlarmSystemChapterContentDataSource CreatePanicAlarm(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsPanicAlarm));

            if (setting.PanicAlarmActivated)
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsPinCode, setting.PanicAlarmPinCode));
                // Panic alarms also report whether each siren is used, placed between the pin row
                // and the affected areas.
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsOutdoorSiren, setting.PanicAlarmByOutdoorSirenActive ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsIndoorSiren, setting.PanicAlarmByIndoorSirenActive ? ReportingResource.ReportValueActive : ReportingResource.ReportValueInactive));
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAffectedSecurityAreas, string.Empty));
                var securityAreas = securityAreaService.GetAssociatedZonesByName<ISecurityAreaModel>(setting, QualifiedName.PanicAlarmSecurityAreas);
                PrintSecurityAreas(dataSource.Right, securityAreas);
            }
            else
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.ReportValueDisabled));
            }

            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;  
        }

        private AlarmSystemChapterContentDataSource CreateVitalAlarm(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsVitalAlarm));

            if (setting.VitalAlarmActivated)
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsPinCode, setting.VitalAlarmPinCode));
                // The slot count is shown with its unit, so a count of 2 gives "2 " followed by
                // the unit text.
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsVitalCodeAmount, $"{setting.NumberOfVitalEntriesTimeSlots} {ReportingResource.AlertSettingsVitalCodeUnit}"));
                // The first slot is listed whenever the vital alarm is activated; the second and
                // third only when the count reaches 2 or 3. With a count of 2, rows for slots one
                // and two appear and the third slot's times are never read.
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsVitalCodeFirstTimeSlot, $"{ReportingResource.AlertSettingsVitalCodeTimeSlotFrom} {setting.FirstVitalStartTime} {ReportingResource.AlertSettingsVitalCodeTimeSlotTo} {setting.FirstVitalEndTime}"));
                AddOnCondition(() => setting.NumberOfVitalEntriesTimeSlots >= 2, () => dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsVitalCodeSecondTimeSlot, $"{ReportingResource.AlertSettingsVitalCodeTimeSlotFrom} {setting.SecondVitalStartTime} {ReportingResource.AlertSettingsVitalCodeTimeSlotTo} {setting.SecondVitalEndTime}")));
                AddOnCondition(() => setting.NumberOfVitalEntriesTimeSlots >= 3, () => dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsVitalCodeThirdTimeSlot, $"{ReportingResource.AlertSettingsVitalCodeTimeSlotFrom} {setting.ThirdVitalStartTime} {ReportingResource.AlertSettingsVitalCodeTimeSlotTo} {setting.ThirdVitalEndTime}")));

                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAffectedSecurityAreas, string.Empty));
                var securityAreas = securityAreaService.GetAssociatedZonesByName<ISecurityAreaModel>(setting, QualifiedName.VitalAlarmSecurityAreas);
                PrintSecurityAreas(dataSource.Right, securityAreas);
            }
            else
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.ReportValueDisabled));
            }

            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        private AlarmSystemChapterContentDataSource CreateMedicalAlarm(IAlarmSystemDeviceSetting setting)
        {
            var dataSource = new AlarmSystemChapterContentDataSource();

            dataSource.Left.Add(new ReportValueDataSource(ReportingResource.AlertSettingsMedicalAlarm));

            if (setting.MedicalAlarmActivated)
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsPinCode, setting.MedicalAlarmPinCode));
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.AlertSettingsAffectedSecurityAreas, string.Empty));
                var securityAreas = securityAreaService.GetAssociatedZonesByName<ISecurityAreaModel>(setting, QualifiedName.MedicalAlarmSecurityAreas);
                PrintSecurityAreas(dataSource.Right, securityAreas);
            }
            else
            {
                dataSource.Right.Add(new ReportValueDataSource(ReportingResource.ReportValueDisabled));
            }

            dataSource.Right.Add(new ReportValueDataSource(string.Empty));

            return dataSource;
        }

        /// <summary>
        /// Each area becomes a row with an empty key and the area name as its value, so the names
        /// line up under the preceding affected-areas header; an empty collection leaves that
        /// header on its own.
        /// </summary>
        private void PrintSecurityAreas(IList<IReportValueDataSource> rightList, IObservableCollection<ISecurityAreaModel> securityAreas)
        {
            foreach (var securityArea in securityAreas)
            {
                rightList.Add(new ReportValueDataSource(string.Empty, securityArea.EntityName));
            }
        }

        /// <summary>
        /// Runs action only when condition returns true; both delegates run at once, and the action
        /// appends to the data source list it captured.
        /// </summary>
        private void AddOnCondition (Func<bool> condition, Action action)
        {
            if (condition.Invoke())
            {
                action.Invoke();
            }
        }
    }
}

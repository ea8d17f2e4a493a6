/*
 * Builds printable report entries for the alarm components found at a location. Add checks the
 * print setting, asks the component service for the location's components and appends one
 * two-column report source per component to the caller's list. CreateAlarmComponentReport fills
 * the left column with name and hardware id and the right column with the security area, then
 * hands off to AddChannelProperties. That method fetches the component's property channel and
 * passes it to one helper per channel kind; each helper writes only when the channel matches its
 * kind. Within every section the last argument is 0 for the heading line and 1 for the value lines
 * under it, and profile numbers are turned into resource text by small switch lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public class AlarmComponentsReportService : IAlarmComponentsReportService
    {
        private readonly IAlarmComponentService alarmComponentService;
        private readonly ISecurityAreaService securityAreaService;
        /// <summary>
        /// Called once per component, so each component gets its own report source rather than
        /// sharing one.
        /// </summary>
        private readonly Func<IGenericReportSource> createGenericReportDataSource;
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;
        /// <summary>
        /// Read on every Add call, so a change to the setting takes effect on the next report
        /// build.
        /// </summary>
        private readonly IReportSettings reportSettings;

        public AlarmComponentsReportService(IAlarmComponentService alarmComponentService, ISecurityAreaService securityAreaService, Func<IGenericReportSource> createGenericReportDataSource, IReportValueDataSourceFactory reportValueDataSourceFactory, IReportSettings reportSettings)
        {
            this.alarmComponentService = alarmComponentService;
            this.securityAreaService = securityAreaService;
            this.createGenericReportDataSource = createGenericReportDataSource;
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
            this.reportSettings = reportSettings;
        }

        /// <summary>
        /// Appends to the list the caller passes in and never clears it; when alarm printing is
        /// disabled the list is left untouched and no components are fetched.
        /// </summary>
        public void Add(ILocationModel child, IList<IGenericReportSource> alarmComponents)
        {
            if (reportSettings.EnabledPrintAlarmSystem)
            {
                alarmComponentService.GetComponents(child).ForEach(alarmComponent => alarmComponents.Add(CreateAlarmComponentReport(alarmComponent)));
            }
        }

        /// <summary>
        /// The left and right lists grow independently, so after the channel sections the right
        /// column is usually longer than the left; the left holds name, a blank spacer and the
        /// hardware id line.
        /// </summary>
        private IGenericReportSource CreateAlarmComponentReport(IAlarmComponentModel alarmComponent)
        {
            IGenericReportSource reportModel = createGenericReportDataSource();

            reportModel.Left.Add(reportValueDataSourceFactory.Create(alarmComponent.EntityName, 0));
            reportModel.Left.Add(reportValueDataSourceFactory.Create(string.Empty, 0));

            // A null id or one of two characters or fewer gives an empty string, because the
            // lifted comparison is false for null; longer ids get a hyphen after the first two
            // characters, so "AB1234" prints as "AB-1234".
            string hardwareId = alarmComponent.HardwareId?.Length > 2 ? alarmComponent.HardwareId?.Insert(2, "-") : string.Empty;
            reportModel.Left.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentHardwareId + " " + hardwareId, 0));
            // Unlike the left-column lines, this uses the overload taking a label and a separate
            // value.
            reportModel.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentSecurityArea, GetSecurityArea(alarmComponent), 0));

            AddChannelProperties(reportModel, alarmComponent);

            // These trailing blank lines in both columns separate this component from the next one
            // in the report.
            reportModel.Left.Add(reportValueDataSourceFactory.Create()); //Empty line
            reportModel.Right.Add(reportValueDataSourceFactory.Create()); //Empty line

            return reportModel;
        }

        /// <summary>
        /// The result can be null when a non-repeater has no associated security area.
        /// SingleOrDefault throws when more than one security area is associated with the
        /// component's location, so that lookup expects at most one.
        /// </summary>
        private string GetSecurityArea(IAlarmComponentModel alarmComponent)
        {
            // Repeaters are always reported under the main security area instead of a
            // location-based one.
            return IsAlarmComponentRepeater(alarmComponent)
                       ? securityAreaService.GetMainSecurityArea().EntityName
                       : securityAreaService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(alarmComponent).SingleOrDefault()?.EntityName;
        }

        /// <summary>
        /// The comparison is an exact, case-sensitive string match on the component type URN, and
        /// calling Equals on it requires TypeUrn to be non-null.
        /// </summary>
        private bool IsAlarmComponentRepeater(IAlarmComponentModel alarmComponent)
        {
            return alarmComponent.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.Repeater");
        }

        /// <summary>
        /// A channel that matches none of the kinds leaves only the single spacer line added below.
        /// </summary>
        private void AddChannelProperties(IGenericReportSource report, IAlarmComponentModel alarmComponent)
        {
            IChannelModel componentChannel = alarmComponentService.GetComponentPropertyStoreChannel(alarmComponent);
            // This spacer goes in ahead of any channel section, so the security area row is
            // followed by a blank line even when no section matches.
            report.Right.Add(reportValueDataSourceFactory.Create());

            // Each "as" cast yields null when the channel does not implement that interface, and
            // the helper then writes nothing; a channel implementing several of these interfaces
            // gets several sections, in this order.
            AddDoorWindowContactWirelessProperties(report, componentChannel as IDoorWindowContactWirelessChannelModel);
            AddMotionDetectorWirelessProperties(report, componentChannel as IMotionDetectorWirelessChannelModel);
            AddMotionsDetectorWirelessCamProperties(report, componentChannel as IMotionDetectorCamWirelessChannelModel);
            AddGlasBreakDetectorWirelessProperties(report, componentChannel as IGlassBreakDetectorWirelessChannelModel);
            AddSirenOutdoorWirelessProperties(report, componentChannel as ISirenOutdoorWirelessChannelModel);
            AddKeypadWirelessProperties(report, componentChannel as IKeypadWirelessChannelModel);
            // Keyfobs are recognised by their channel TypeUrn instead of an interface, so the
            // untyped channel is passed through.
            AddKeyfobWirelessProperties(report, componentChannel);
        }

        private void AddDoorWindowContactWirelessProperties(IGenericReportSource report, IDoorWindowContactWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAlerting, 0));
                // These three checks exclude one another; when both internal and external are off,
                // no contact-setting line is written at all.
                if (componentChannel.EnableInternal && !componentChannel.EnableExternal) report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentContactSetting, ReportingResource.ComponentContactUseInternal, 1));
                if (!componentChannel.EnableInternal && componentChannel.EnableExternal) report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentContactSetting, ReportingResource.ComponentContactUseExternal, 1));
                if (componentChannel.EnableInternal && componentChannel.EnableExternal) report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentContactSetting, ReportingResource.ComponentContactUseBoth, 1));
                // StayArmed switches the text between the armed-or-armed-to-stay wording and the
                // plain armed wording.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDeviceIsActiveWhen, componentChannel.StayArmed ? ReportingResource.ComponentArmedOrArmedToStay : ReportingResource.ComponentArmed, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentEntryDoorDevice, componentChannel.EntryDoorDevice ? ReportingResource.ComponentValueActive : ReportingResource.ComponentValueInactive, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentChime, componentChannel.IsChimed ? ReportingResource.ComponentValueActive : ReportingResource.ComponentValueInactive, 1));
            }
        }

        private void AddMotionDetectorWirelessProperties(IGenericReportSource report, IMotionDetectorWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAlerting, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDeviceIsActiveWhen, componentChannel.StayArmed ? ReportingResource.ComponentArmedOrArmedToStay : ReportingResource.ComponentArmed, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentEntryDoorDevice, componentChannel.EntryDoorDevice ? ReportingResource.ComponentValueActive : ReportingResource.ComponentValueInactive, 1));
                // Blank line between the alerting block and the detector block; the same spacing
                // appears in the other detector sections.
                report.Right.Add(reportValueDataSourceFactory.Create());
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDetector, 0));
                // Plain motion detectors use the motion-only profile wording, while the camera
                // variant uses the other motion profile texts.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentFunctionProfile1, GetMotionDetectionOnlyProfileText(componentChannel.DetectorProfile1), 1));
                report.Right.Add(reportValueDataSourceFactory.Create());
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentTwoTriggerHeader, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentTwoTriggerValue, componentChannel.TwoTrigger ? ReportingResource.ComponentValueActive : ReportingResource.ComponentValueInactive, 1));
            }
        }

        private void AddMotionsDetectorWirelessCamProperties(IGenericReportSource report, IMotionDetectorCamWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                // Unlike the plain motion detector, the camera variant writes no entry-door line
                // and adds a second detector profile.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAlerting, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDeviceIsActiveWhen, componentChannel.StayArmed ? ReportingResource.ComponentArmedOrArmedToStay : ReportingResource.ComponentArmed, 1));
                report.Right.Add(reportValueDataSourceFactory.Create());
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDetector, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentFunctionProfile1, GetMotionDetectionProfileText(componentChannel.DetectorProfile1), 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentFunctionProfile2, GetCameraDetectionProfileText(componentChannel.DetectorProfile2), 1));
                report.Right.Add(reportValueDataSourceFactory.Create());
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentTwoTriggerHeader, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentTwoTriggerValue, componentChannel.TwoTrigger ? ReportingResource.ComponentValueActive : ReportingResource.ComponentValueInactive, 1));
            }
        }

        private void AddGlasBreakDetectorWirelessProperties(IGenericReportSource report, IGlassBreakDetectorWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                // The glass-break section ends after its single profile line, without the
                // two-trigger block the motion sections add.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAlerting, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDeviceIsActiveWhen, componentChannel.StayArmed ? ReportingResource.ComponentArmedOrArmedToStay : ReportingResource.ComponentArmed, 1));
                report.Right.Add(reportValueDataSourceFactory.Create());
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDetector, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentFunctionProfile1, GetGlasBreakDetectionProfileText(componentChannel.DetectorProfile1), 1));
            }
        }

        private void AddKeypadWirelessProperties(IGenericReportSource report, IKeypadWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAccessories, 0));
                // Only the BlockLock mode is reported as enabled; every other door module mode
                // prints as disabled.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentDoorModuleFunction, componentChannel.DoorModuleMode == Contracts.Types.DoorModuleModeType.BlockLock ? ReportingResource.ComponentValueEnabled : ReportingResource.ComponentValueDisabled, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.AttachedToPowerSupply, componentChannel.AttachedToPowerSupply ? ReportingResource.ComponentPowerSupplyAttached : ReportingResource.ComponentPowerSupplyDetached, 1));
            }
        }

        private void AddSirenOutdoorWirelessProperties(IGenericReportSource report, ISirenOutdoorWirelessChannelModel componentChannel)
        {
            if (componentChannel != null)
            {
                // Both the siren and the keypad write the power-supply line with the same resource
                // texts.
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAccessories, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.AttachedToPowerSupply, componentChannel.AttachedToPowerSupply ? ReportingResource.ComponentPowerSupplyAttached : ReportingResource.ComponentPowerSupplyDetached, 1));
            }
        }

        private void AddKeyfobWirelessProperties(IGenericReportSource report, IChannelModel componentChannel)
        {
            // The key assignment lines below are fixed resource texts and read nothing from the
            // channel, so every keyfob shows the same four keys.
            if (componentChannel != null && componentChannel.TypeUrn == "de.selsatia.schema.channels.Alarm.Wireless.Keyfob")
            {
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentAssignmentOfKeys, 0));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentKey1Header, ReportingResource.ComponentKey1Value, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentKey2Header, ReportingResource.ComponentKey2Value, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentKey3Header, ReportingResource.ComponentKey3Value, 1));
                report.Right.Add(reportValueDataSourceFactory.Create(ReportingResource.ComponentKey4Header, ReportingResource.ComponentKey4Value, 1));
            }
        }

        /// <summary>
        /// Maps the zero-based profile number to the text for profiles one to four, so 2 yields the
        /// third profile's text; any other number yields an empty string and leaves the value
        /// blank.
        /// </summary>
        private string GetMotionDetectionOnlyProfileText(int profileNumber)
        {
            switch (profileNumber)
            {
                case 0: return ReportingResource.ComponentMotionDetectorOnlyProfile1;
                case 1: return ReportingResource.ComponentMotionDetectorOnlyProfile2;
                case 2: return ReportingResource.ComponentMotionDetectorOnlyProfile3;
                case 3: return ReportingResource.ComponentMotionDetectorOnlyProfile4;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Same 0 to 3 range as the motion-only lookup, but drawing on the camera-capable
        /// detector's motion profile texts.
        /// </summary>
        private string GetMotionDetectionProfileText(int profileNumber)
        {
            switch (profileNumber)
            {
                case 0: return ReportingResource.ComponentMotionDetectorProfile1;
                case 1: return ReportingResource.ComponentMotionDetectorProfile2;
                case 2: return ReportingResource.ComponentMotionDetectorProfile3;
                case 3: return ReportingResource.ComponentMotionDetectorProfile4;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Used for the second detector profile of the camera motion detector; numbers outside 0 to
        /// 3 give an empty string.
        /// </summary>
        private string GetCameraDetectionProfileText(int profileNumber)
        {
            switch (profileNumber)
            {
                case 0: return ReportingResource.ComponentCameraDetectorProfile1;
                case 1: return ReportingResource.ComponentCameraDetectorProfile2;
                case 2: return ReportingResource.ComponentCameraDetectorProfile3;
                case 3: return ReportingResource.ComponentCameraDetectorProfile4;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Glass-break detectors have eight profiles, so 0 to 7 map to the first through eighth
        /// text, 7 giving the eighth; anything else gives an empty string.
        /// </summary>
        private string GetGlasBreakDetectionProfileText(int profileNumber)
        {
            switch (profileNumber)
            {
                case 0: return ReportingResource.ComponentGlasBreakDetectionProfile1;
                case 1: return ReportingResource.ComponentGlasBreakDetectionProfile2;
                case 2: return ReportingResource.ComponentGlasBreakDetectionProfile3;
                case 3: return ReportingResource.ComponentGlasBreakDetectionProfile4;
                case 4: return ReportingResource.ComponentGlasBreakDetectionProfile5;
                case 5: return ReportingResource.ComponentGlasBreakDetectionProfile6;
                case 6: return ReportingResource.ComponentGlasBreakDetectionProfile7;
                case 7: return ReportingResource.ComponentGlasBreakDetectionProfile8;
                default: return string.Empty;
            }
        }
    }
}

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Components;
  using Selsatia.Sollemex.Core.Contracts.User.Model;
  using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
  using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
  using Selsatia.Sollemex.Modules.AlarmSystem.Enumerations;
  using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
  using Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config;

  /// <summary>
  /// Serializes AlarmApplication
  /// </summary>
  public interface IAs2ConfigParser
  {
    /// <summary>
    /// Serializes zone.
    /// </summary>
    /// <param name="securityArea">The zone which shall be serialized.</param>
    /// <param name="assignedUsers">Users who are assigned to security areas.</param>
    /// <param name="assignedComponentIds">ComponentIds of assigned alarm components.</param>
    /// <param name="isVitalAlarmCodeEnabled">Flag to activate vital alarm.</param>
    /// <param name="isFireAlarmCodeEnabled">Flag to activate fire alarm.</param>
    /// <param name="isPanicAlarmCodeEnabled">Flag to activate panic alarm.</param>
    /// <param name="isMedicalAlarmCodeEnabled">Flag to activate medical alarm.</param>
    /// <param name="chimedComponentIds">ComponentIds of chimed alarm components</param>
    /// <param name="doorEntryDeviceComponentIds">ComponentIds of door entry device components</param>
    /// <param name="twoTriggerComponentIds">ComponentIds of two trigger components</param>
    /// <returns>XElement that contains zone as1 node.</returns>
    XElement SerializeSecurityArea(ISecurityAreaModel securityArea, IEnumerable<string> assignedUsers,
      IEnumerable<string> assignedComponentIds, bool isVitalAlarmCodeEnabled, bool isFireAlarmCodeEnabled,
      bool isPanicAlarmCodeEnabled, bool isMedicalAlarmCodeEnabled, IEnumerable<string> chimedComponentIds,
      IEnumerable<string> doorEntryDeviceComponentIds, IEnumerable<string> twoTriggerComponentIds);

    /// <summary>
    /// Serializes user.
    /// </summary>
    /// <param name="user">The user to be serialized.</param>
    /// <param name="group">User group.</param>
    /// <param name="id">Id of user.</param>
    /// <param name="timeSlotId">Time Slot Id</param>
    /// <returns>XElement that contains alarm as1 node.</returns>
    XElement SerializeUser(IUserModel user, IUserGroupModel group, int id, int timeSlotId);

    /// <summary>
    /// Serialize Global Settings
    /// </summary>
    /// <param name="subDevice">Alarm system instance.</param>
    /// <returns>XElement that contains events node.</returns>
    XElement SerializeGlobalSettings(IAlarmSystemSubDeviceModel subDevice);

    /// <summary>
    /// Serialize Area Changes
    /// </summary>
    /// <param name="subDevice">Alarm system instance.</param>
    /// <returns>XElement that contains events node.</returns>
    XElement SerializeEvents(IAlarmSystemSubDeviceModel subDevice);

    /// <summary>
    /// Serialize control unit
    /// </summary>
    /// <param name="subDevice">Alarm system instance.</param>
    /// <param name="associatedChannels">Channels that are available for the control unit.</param>
    /// <returns>XElement that contains control unit node.</returns>
    XElement SerializeControlUnit(IAlarmSystemSubDeviceModel subDevice, IEnumerable<IChannelModel> associatedChannels);

    /// <summary>
    /// Serializes IAlarmSystemComponent as XmlNode.
    /// </summary>
    /// <param name="parent">Alarm system that contains the component.</param>
    /// <param name="alarmComponent">Component that shall be serialized.</param>
    /// <param name="associatedChannels">Channels that are available for the component.</param>
    /// <param name="associatedSecurityArea">Assigned security area.</param>
    /// <returns>XElement of serialized component.</returns>
    XElement SerializeComponent(IAlarmSystemSubDeviceModel parent, IAlarmComponentModel alarmComponent,
      IEnumerable<IChannelModel> associatedChannels, ISecurityAreaModel associatedSecurityArea);

    /// <summary>
    /// Serialize Event
    /// </summary>
    /// <param name="eventAssignedArrays">Event with assigned components.</param>
    /// <returns>XElement that contains events node.</returns>
    XElement SerializeEvent(KeyValuePair<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays);

    /// <summary>
    /// Serializes reporting group.
    /// </summary>
    /// <param name="reportingGroup">Reporting group that shall be serialized.</param>
    /// <returns>XElement that contains region as1 node.</returns>
    XElement SerializeReportingGroup(As2ConfigReportingGroup reportingGroup);

    /// <summary>
    /// Serializes external detectors.
    /// </summary>
    /// <param name="channel">Channel of wireless I/O module.</param>
    void SerializeExternalDetectors(IExternalDetectorChannelModel channel, IList<string> selectedEventsForExternalDetectors);

    /// <summary>
    /// Serializes time slots
    /// </summary>
    /// <param name="timeSlotId">TimeSlot Id</param>
    /// <param name="timeSlotName">TimeSlot Name</param>
    /// <param name="weekDaysAccess">Days that code is unlocked</param>
    /// <param name="accessTimeFrom">From</param>
    /// <param name="accessTimeTo">To</param>
    /// <param name="secondTimePeriodActive">Flag to indicate if second time is active</param>
    /// <param name="accessTimeFrom2">From 2</param>
    /// <param name="accessTimeTo2">To 2</param>
    void SerializeTimeSlot(int timeSlotId, string timeSlotName, bool[] weekDaysAccess, System.TimeSpan? accessTimeFrom, System.TimeSpan? accessTimeTo, bool secondTimePeriodActive, System.TimeSpan? accessTimeFrom2, System.TimeSpan? accessTimeTo2);

    /// <summary>
    /// Serializes unique component index.
    /// </summary>
    void SerializeUniqueComponentIndex();

    /// <summary>
    /// Updates security area i key Pad node.
    /// </summary>
    void SerializeKeypadComponentIdsToSecurityArea(Dictionary<IZoneModel, IList<string>> securityAreaToKeypadComponentIds);
  }
}

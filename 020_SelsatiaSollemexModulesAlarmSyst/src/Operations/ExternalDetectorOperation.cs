/*
 * Rewrites one security area's External Detector channel so that it reflects the events selected
 * for external detectors on that area. ChangeExternalDetectorUsage finds the channel under the sub
 * device by a name built from the area number. It clears all nine event properties and disables
 * every data point under the channel. Then, if external detectors are on, it fills in a parameter
 * and re-enables the matching data point for each selected event, and saves everything to the
 * repository. The two dictionaries below must share the same keys, because each selected event is
 * looked up in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Operations;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    /// <summary>
    /// Class to apply External Detectors. 
    /// </summary>
    public class ExternalDetectorOperation : IExternalDetectorOperation
    {
        #region Dictionaries
        private readonly Dictionary<AlarmEventForExternalDetectors, string> alarmEventEnumPropertyNameDictionary =
            new Dictionary<AlarmEventForExternalDetectors, string>
            {
                { AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.BurglarAlarm) },
                { AlarmEventForExternalDetectors.BurglarAlarmArmedAway, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.BurglarAlarmAwayArmed) },
                { AlarmEventForExternalDetectors.MedicalAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.MedicalAlarm) },
                { AlarmEventForExternalDetectors.PanicAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.PanicAlarm) },
                { AlarmEventForExternalDetectors.VitalityConfirmation, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.VitalityConfirmation) },
                { AlarmEventForExternalDetectors.SabotageAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.SabotageAlarm) },
                { AlarmEventForExternalDetectors.TechnicalAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.TechnicalAlarm) },
                { AlarmEventForExternalDetectors.TechnicalUrgentAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.TechnicalUrgentAlarm) },
                { AlarmEventForExternalDetectors.FireAlarm, PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.FireAlarm) }
            };

        /// <summary>
        /// Maps each event to the logical name of the data point that gets enabled for it.
        /// </summary>
        private readonly Dictionary<AlarmEventForExternalDetectors, string> alarmEventEnumDataPointNameDictionary =
            new Dictionary<AlarmEventForExternalDetectors, string>
            {
                { AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay, "Burglar-Alarm" },
                { AlarmEventForExternalDetectors.BurglarAlarmArmedAway, "Burglar-Alarm-Away-Armed" },
                { AlarmEventForExternalDetectors.MedicalAlarm, "Medical-Alarm" },
                { AlarmEventForExternalDetectors.PanicAlarm, "Panic-Alarm" },
                { AlarmEventForExternalDetectors.VitalityConfirmation, "Vitality-Confirmation" },
                { AlarmEventForExternalDetectors.SabotageAlarm, "Sabotage-Alarm" },
                { AlarmEventForExternalDetectors.TechnicalAlarm, "Technical-Alarm" },
                { AlarmEventForExternalDetectors.TechnicalUrgentAlarm, "Technical-Urgent-Alarm" },
                { AlarmEventForExternalDetectors.FireAlarm, "Fire-Alarm" },
            };
        #endregion

        #region Public methods
        public void ChangeExternalDetectorUsage(IRepository repository, ISecurityAreaModel securityAreaModel, ISubDeviceModel subDeviceModel)
        {

            // Throws if the channel for this area cannot be found exactly once, or if the area's
            // UiType is not one of the four security areas.
            IExternalDetectorChannelModel securityAreaChannel = GetSecurityAreasExternalDetectorChannel(repository, subDeviceModel, securityAreaModel);

            // The ID 32 is the ID of the "dp-functions" component 
            IEnumerable<IDataPointModel> dataPoints = repository.GetChildCollection<IDataPointModel>(securityAreaChannel, (QualifiedName)32);
            int securityAreaNumber = GetSecurityAreaNumber(securityAreaModel);
            // All nine properties are reset first, so an event that is no longer selected keeps no
            // old parameter. Only the selected events get a value again.
            securityAreaChannel.BurglarAlarm = string.Empty;
            securityAreaChannel.BurglarAlarmAwayArmed = string.Empty;
            securityAreaChannel.MedicalAlarm = string.Empty;
            securityAreaChannel.PanicAlarm = string.Empty;
            securityAreaChannel.VitalityConfirmation = string.Empty;
            securityAreaChannel.SabotageAlarm = string.Empty;
            securityAreaChannel.TechnicalAlarm = string.Empty;
            securityAreaChannel.TechnicalUrgentAlarm = string.Empty;
            securityAreaChannel.FireAlarm = string.Empty;

            // First disable all datapoints.
            dataPoints.ForEach(dp=> dp.Enabled = false);

            // With external detectors off, the channel is saved with every property empty and
            // every data point disabled.
            if (securityAreaModel.ExternalDetectors)
            {
                foreach (string eventName in securityAreaModel.SelectedEventsForExternalDetectors)
                {
                    // Turns the stored unique event name back into the enum that keys both
                    // dictionaries.
                    AlarmEventForExternalDetectors eventEnum = AlarmEventForExternalDetectorsFactory.GetEventByUniqueName(eventName);
                    // The value is "16000", then the area number, then the event's enum value
                    // padded to two digits. For example, area 2 with an enum value of 3 gives
                    // "16000203". An enum value above 99 would print three digits.
                    string eventParameter =
                        $"16000{securityAreaNumber}{(int)eventEnum:00}";
                    string propertyName = alarmEventEnumPropertyNameDictionary[eventEnum];
                    securityAreaChannel.GetType().GetProperty(propertyName).SetValue(securityAreaChannel, eventParameter);
                    // Single throws if no data point, or more than one, has the expected logical
                    // name.
                    dataPoints.Single(dp => dp.LogicalName.Equals(alarmEventEnumDataPointNameDictionary[eventEnum])).Enabled = true;
                }
            }

            // Every data point is saved, disabled or not, and then the channel itself.
            dataPoints.ForEach(repository.Update);
            repository.Update(securityAreaChannel);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gives 1 to 4 for the main area and security areas 2 to 4. Both the channel name and the
        /// event parameter depend on this number.
        /// </summary>
        private static int GetSecurityAreaNumber(ISecurityAreaModel securityAreaModel)
        {
            switch (securityAreaModel.UiType)
            {
                case UiTypeEnum.MainSecurityArea:
                    return 1;
                case UiTypeEnum.SecurityArea2:
                    return 2;
                case UiTypeEnum.SecurityArea3:
                    return 3;
                case UiTypeEnum.SecurityArea4:
                    return 4;
                default:
                    // Any other UiType stops the whole operation before anything is saved.
                    throw new ArgumentException("The UiTypeEnum " + securityAreaModel.UiType + " of " + securityAreaModel.EntityName + " does not math to any Security Areas.");
            }
        }

        /// <summary>
        /// Picks the channel named "External-Detector-Security-Area-N", where N is the area number.
        /// For example, SecurityArea3 gives "External-Detector-Security-Area-3".
        /// </summary>
        private IExternalDetectorChannelModel GetSecurityAreasExternalDetectorChannel(IRepository repository, ISubDeviceModel subDeviceModel, ISecurityAreaModel securityAreaModel)
        {
            return GetExternalDetectorChannels(repository, subDeviceModel).Single(
                edc => edc.LogicalName.Equals(
                    $"External-Detector-Security-Area-{GetSecurityAreaNumber(securityAreaModel)}"));

        }
        /// <summary>
        /// Reads the sub device's children stored under the Channels name.
        /// </summary>
        private IEnumerable<IExternalDetectorChannelModel> GetExternalDetectorChannels(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            return repository.GetChildCollection<IExternalDetectorChannelModel>(subDeviceModel, QualifiedName.Channels);
        }
        #endregion
    }
}

/*
 * Component model for a wireless I/O module that refers to a property-store channel by a URN fixed
 * in the constructor. The URN property also carries the slot and navigation metadata for two
 * status-LED alarm-enabled slots, along with their property and enum value item lists.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationService.Contracts.SlotDefinition;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.SlotDefinition;
    using Core.Contracts.SlotDefinitions;

    public class IoModuleWirelessComponentModel: AlarmComponentModelBase, IComponentPropertyStoreChannelDelivery
    {
        /// <summary>
        /// The slots StatusLedAlarm1Enabled and StatusLedAlarm2Enabled share the StatusLed prefix
        /// and differ only in suffix. Each has matching PropertyStatusLed and EnumValueItems
        /// navigation entries, so a third slot would follow the same pattern across all three
        /// attribute kinds.
        /// </summary>
        [HasSlotInformation(Name = "StatusLedAlarm1Enabled", NamePrefix = "StatusLed", Suffix = "AlarmState1Enabled", CorrespondingAllowedTypes = SlotType.Simple, ItemList = "SlotItemsDynamicModuleChannelsBoolPropertyNoninvertable", RelationReference = "HostModelSlots", RelationSync = true)]
        [HasSlotInformation(Name = "StatusLedAlarm2Enabled", NamePrefix = "StatusLed", Suffix = "AlarmState2Enabled", CorrespondingAllowedTypes = SlotType.Simple, ItemList = "SlotItemsDynamicModuleChannelsBoolPropertyNoninvertable", RelationReference = "HostModelSlots", RelationSync = true)]
        [NavigationProperty(TargetType = typeof(SlotItemModel), ListItemReference = "SlotItemsDynamicModuleChannelsBoolPropertyNoninvertable")]
        [NavigationProperty(TargetType = typeof(PropertyItemModel), ListItemReference = "PropertyStatusLedAlarm1Enabled")]
        [NavigationProperty(TargetType = typeof(PropertyItemModel), ListItemReference = "PropertyStatusLedAlarm2Enabled")]
        [NavigationProperty(TargetType = typeof(EnumValueItemModel), ListItemReference = "EnumValueItemsStatusLedAlarm1Enabled")]
        [NavigationProperty(TargetType = typeof(EnumValueItemModel), ListItemReference = "EnumValueItemsStatusLedAlarm2Enabled")]
        public string PropertyStoreChannelUrn { get; private set; }

        public IoModuleWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
            // Because the setter is private and only this constructor assigns it, every instance
            // holds this same channel schema URN.
            PropertyStoreChannelUrn = "de.selsatia.schema.channels.Alarm.Wireless.IOModule";
        }
    }
}

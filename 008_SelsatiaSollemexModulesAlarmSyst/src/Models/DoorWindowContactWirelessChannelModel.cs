/*
 * Channel model for a wireless door/window contact. It adds internal and external enable flags, a
 * stay-armed flag, a chime flag and an entry-door flag to the alarm component channel model, and
 * holds all of them in the base Get/Set storage. StayArmed and EntryDoorDevice each declare a slot
 * named "bypassed", listing a reverse-boolean converter and a false-to-not-bypassed converter.
 * IsChimed and the two enable flags carry no slot metadata.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using System;
    using ConfigurationService.Contracts.SlotDefinition;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Conversion;
    using Core.Contracts.Parameter;
    using Core.Contracts.SlotDefinition;
    using Core.Contracts.SlotDefinitions;
    using Visualization;

    public class DoorWindowContactWirelessChannelModel: AlarmComponentChannelModel, IDoorWindowContactWirelessChannelModel, IStayArmedAware, IMagneticContact, IChimedEntryDoor
    {
        public DoorWindowContactWirelessChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
            // A new contact starts enabled internally and disabled externally; no other property
            // is given a starting value here.
            EnableInternal = true;
            EnableExternal = false;
        }

        public bool EnableInternal
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool EnableExternal
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Declares the slot under the DoorWindowContact prefix with the generic countable
        /// non-invertable bool item list. It also declares navigation both to slot items and to
        /// default visualizations.
        /// </summary>
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.ReverseBooleanConverter))]
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.FalseToNotBypassedConverter))]
        [HasSlotInformation(Name = "bypassed")]
        [HasSlotInformation(NamePrefix = "DoorWindowContact", CorrespondingAllowedTypes = SlotType.Simple, ItemList = "SlotItemsGenericCountableSlotBoolNoninvertable", RelationReference = "HostModelSlots", RelationSync = true)]
        [NavigationProperty(TargetType = typeof(SlotItemModel), ListItemReference = "SlotItemsGenericCountableSlotBoolNoninvertable")]
        [NavigationProperty(TargetType = typeof(DefaultImageMapEntryModel), ListItemReference = "DefaultVisualizations")]
        public bool StayArmed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Unlike the neighbouring StayArmed and EntryDoorDevice, this flag has no slot or
        /// converter metadata.
        /// </summary>
        public bool IsChimed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Uses the same slot, converter and navigation setup as StayArmed, differing only in its
        /// EntryDoor name prefix.
        /// </summary>
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.ReverseBooleanConverter))]
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.FalseToNotBypassedConverter))]
        [HasSlotInformation(Name = "bypassed")]
        [HasSlotInformation(NamePrefix = "EntryDoor", CorrespondingAllowedTypes = SlotType.Simple, ItemList = "SlotItemsGenericCountableSlotBoolNoninvertable", RelationReference = "HostModelSlots", RelationSync = true)]
        [NavigationProperty(TargetType = typeof(SlotItemModel), ListItemReference = "SlotItemsGenericCountableSlotBoolNoninvertable")]
        [NavigationProperty(TargetType = typeof(DefaultImageMapEntryModel), ListItemReference = "DefaultVisualizations")]
        public bool EntryDoorDevice
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}

/*
 * Channel model for a wireless glass break detector. It adds a stay-armed flag and an integer
 * detector profile, both held in the base Get/Set storage. Only StayArmed carries slot metadata,
 * and the constructor sets no starting values.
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

    public class GlassBreakDetectorWirelessChannelModel: AlarmComponentChannelModel, IGlassBreakDetectorWirelessChannelModel, IStayArmedAware, IDetectorProfile1Aware
    {
        public GlassBreakDetectorWirelessChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
        }

        /// <summary>
        /// Uses the same "bypassed" slot and converter pair as the door/window contact, under the
        /// GlassBreakWire prefix. It has navigation only to slot items, with no
        /// default-visualization entry.
        /// </summary>
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.ReverseBooleanConverter))]
        [SlotConverter(typeof(Selsatia.Sollemex.Universal.Converter.FalseToNotBypassedConverter))]
        [HasSlotInformation(Name = "bypassed")]
        [HasSlotInformation(NamePrefix = "GlassBreakWire", CorrespondingAllowedTypes = SlotType.Simple, ItemList = "SlotItemsGenericCountableSlotBoolNoninvertable", RelationReference = "HostModelSlots", RelationSync = true)]
        [NavigationProperty(TargetType = typeof(SlotItemModel), ListItemReference = "SlotItemsGenericCountableSlotBoolNoninvertable")]
        public bool StayArmed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// No range check is applied here, so any int value is stored as given.
        /// </summary>
        public int DetectorProfile1
        {
            get { return Get<int>(); }
            set { Set(value); }
        }
    }
}

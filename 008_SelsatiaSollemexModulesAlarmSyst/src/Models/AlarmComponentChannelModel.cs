/*
 * Base channel model for alarm components. It passes its identity, channel information and
 * parameter-set factory straight to ChannelModel, and fixes the addressing pre-separator group to
 * ComponentAndChannel.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using System;
    using ConfigurationService.Contracts.SlotDefinition;
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Core.Contracts.SlotDefinition;
    using Core.Contracts.SlotDefinitions;
    using Visualization;
   
    public class AlarmComponentChannelModel: ChannelModel, IAlarmComponentChannelModel
    {
        /// <summary>
        /// The slot and navigation metadata for default visualizations sits on this override. It
        /// uses the AlarmComponentChannel prefix and the DefaultVisualizations item list, and
        /// relation sync is on.
        /// </summary>
        [HasSlotInformation(CorrespondingAllowedTypes = SlotType.Simple, Prefix = "AlarmComponentChannel", ItemList = "DefaultVisualizations", RelationReference = "HostModelDefaultVisualizations", RelationSync = true)]
        [NavigationProperty(TargetType = typeof(DefaultImageMapEntryModel), ListItemReference = "DefaultVisualizations")]
        public override Core.Contracts.AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ComponentAndChannel;

        public AlarmComponentChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
        }
    }
}

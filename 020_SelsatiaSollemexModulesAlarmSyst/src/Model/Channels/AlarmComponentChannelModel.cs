/*
 * Base model for alarm component channels. It passes the id and channel information straight to
 * ChannelModel and fixes the addressing scheme group to wireless for every derived channel type.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class AlarmComponentChannelModel : ChannelModel, IAlarmComponentChannelModel
    {
        public AlarmComponentChannelModel(IIdObject id, IChannelInformation channelInformation) : base(id, channelInformation) { }

        /// <summary>
        /// Overridden here, so every subclass in this folder is addressed as wireless unless it
        /// overrides this again.
        /// </summary>
        public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Wireless;
    }
}

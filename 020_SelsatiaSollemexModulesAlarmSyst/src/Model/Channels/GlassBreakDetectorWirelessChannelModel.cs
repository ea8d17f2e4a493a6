/*
 * Model for a wireless glass break detector channel. It adds a stay-armed flag and an integer
 * detector profile, both kept through the base Get/Set storage, with no starting values set here.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class GlassBreakDetectorWirelessChannelModel : AlarmComponentChannelModel, IGlassBreakDetectorWirelessChannelModel
    {
        public GlassBreakDetectorWirelessChannelModel(IIdObject id, IChannelInformation channelInformation) : base(id, channelInformation) { }



        public bool StayArmed
        {
            get { return Get<bool>();}
            set { Set(value);}
        }

        /// <summary>
        /// Plain int with no range check in this model; any limit on valid profiles is not enforced
        /// here.
        /// </summary>
        public int DetectorProfile1
        {
            get { return Get<int>();}
            set { Set(value);}
        }
    }
}

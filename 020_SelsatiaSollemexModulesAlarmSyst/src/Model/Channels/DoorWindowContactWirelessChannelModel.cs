/*
 * Model for a wireless door or window contact channel. It adds internal, external, stay-armed,
 * chime and entry door flags to the shared alarm channel model. Each value is kept through the
 * base Get/Set storage, so change handling follows ChannelModel. Only the internal and external
 * flags get explicit starting values.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class DoorWindowContactWirelessChannelModel : AlarmComponentChannelModel, IDoorWindowContactWirelessChannelModel
    {
        public DoorWindowContactWirelessChannelModel(IIdObject id, IChannelInformation channelInformation) : base(id, channelInformation)
        {
            // A new contact starts enabled internally and disabled externally; the other three
            // flags are not set here.
            EnableInternal = true;
            EnableExternal = false;
        }

        /// <summary>
        /// Get and Set take no key here, so the base storage identifies the value for each
        /// property.
        /// </summary>
        public bool EnableInternal
        {
            get { return Get<bool>();}
            set { Set(value);}
        }
        public bool EnableExternal
        {
            get { return Get<bool>();}
            set { Set(value);}
        }
        /// <summary>
        /// Stay-armed and entry door flags are stored as plain values; this model adds no rule
        /// between them.
        /// </summary>
        public bool StayArmed
        {
            get { return Get<bool>();}
            set { Set(value);}
        }
        public bool IsChimed
        {
            get { return Get<bool>();}
            set { Set(value);}
        }
        public bool EntryDoorDevice
        {
            get { return Get<bool>();}
            set { Set(value);}
        }
    }
}

/*
 * Models a wireless motion detector camera channel, adding stay-armed, two detector-profile
 * numbers and a two-trigger flag on top of AlarmComponentChannelModel.
 */
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using System;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Core.Contracts.Parameter;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class MotionDetectorCamWirelessChannelModel : AlarmComponentChannelModel, IMotionDetectorCamWirelessChannelModel
    {
        /// <summary>
        /// Unlike the keypad model, no property gets a starting value here, so each reads whatever
        /// the base Get returns until first set.
        /// </summary>
        public MotionDetectorCamWirelessChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator) : base(id, channelInformation, parameterSetsCreator)
        {
        }

        public bool StayArmed
        {
            get => Get<bool>();
            set => Set<bool>(value);
        }

        /// <summary>
        /// Both profile numbers are plain ints with no range check in this class.
        /// </summary>
        public int DetectorProfile1
        {
            get => Get<int>();
            set => Set<int>(value);
        }

        public int DetectorProfile2
        {
            get => Get<int>();
            set => Set<int>(value);
        }

        public bool TwoTrigger
        {
            get => Get<bool>();
            set => Set<bool>(value);
        }
    }
}

/*
 * Adds the settings of a wireless motion detector to the alarm component channel: stay-armed and
 * entry door flags, a two-trigger flag and an integer detector profile. The constructor only
 * forwards to the base, so no property gets a value here, and each one is stored through the
 * inherited Get and Set helpers.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class MotionDetectorWirelessChannelModel : AlarmComponentChannelModel, IMotionDetectorWirelessChannelModel
    {
        public MotionDetectorWirelessChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
        }

        public bool StayArmed { get => Get<bool>(); set => Set(value); }
        public int DetectorProfile1 { get => Get<int>(); set => Set(value); }
        public bool TwoTrigger { get => Get<bool>(); set => Set(value); }
        public bool EntryDoorDevice { get => Get<bool>(); set => Set(value); }
    }
}

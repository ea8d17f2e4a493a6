/*
 * Builds the timer, switch-time and switch-time-set channel models, each through its own injected
 * delegate. CanCreate accepts a channel only when the host is an IChannelviewModel and the type
 * URN is one of three listed. Create builds the ChannelInformation itself from the package
 * channel, resolving the id with fallbacks to the calculated values. It then picks the delegate by
 * exact URN and gives it a new channel id under parentUri.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class FunctionalChannelModelFactory : IChannelModelFactory
    {
        private readonly Func<IIdObject, IChannelInformation, ITimerModel> createTimerChannelModel;
        private readonly Func<IIdObject, IChannelInformation, ISwitchTimeModel> createSwitchTimeChannelModel;
        private readonly Func<IIdObject, IChannelInformation, ISwitchTimeSetModel> createSwitchTimeSetChannelModel;

        /// <summary>
        /// The accepted URNs; each needs a matching branch in Create, or Create throws for it.
        /// </summary>
        private readonly List<string> typeurn = new List<string> { "de.selsatia.schema.channels.Timer", "de.selsatia.schema.channels.SwitchTime", "de.selsatia.schema.channels.SwitchTimeSet" };
        public FunctionalChannelModelFactory(Func<IIdObject, IChannelInformation, ITimerModel> createTimerChannelModel,
            Func<IIdObject, IChannelInformation, ISwitchTimeModel> createSwitchTimeChannelModel,
            Func<IIdObject, IChannelInformation, ISwitchTimeSetModel> createSwitchTimeSetChannelModel)
        {
            this.createTimerChannelModel = createTimerChannelModel;
            this.createSwitchTimeChannelModel = createSwitchTimeChannelModel;
            this.createSwitchTimeSetChannelModel = createSwitchTimeSetChannelModel;
        }

        public bool CanCreate(IPackageChannelModel channel, IServiceObject channelHost)
        {
            // Both conditions must hold: a matching URN on any other kind of host is refused.
            return channelHost is IChannelviewModel && typeurn.Contains(channel.TypeUrn);
        }

        public IChannelModel Create(IPackageChannelModel channel, string parentUri, int index, string smartIndex, int calcualtedIndex, int calculatedObjedtId, HashSet<string> existingNames, params IPackageModelBase[] dependencies)
        {
            // Worked example: ObjectId 0 with calculated id 7 gives 7 and id becomes 7; ObjectId
            // 0, calculated id 0, Index -1 and calculated index 3 give packageIndex 3 and id 3. A
            // positive object id always wins over the index.
            var packageModuleId = (channel.ObjectId > 0 ? channel.ObjectId : calculatedObjedtId);
            var packageIndex = (channel.Index >= 0 ? channel.Index : calcualtedIndex);
            var id = (packageModuleId > 0) ? packageModuleId : packageIndex;
            // The channel name fills two positions, and the raw channel.ObjectId is passed next to
            // the resolved id, so a 0 still shows that the package gave none.
            IChannelInformation channelInformation = new ChannelInformation(channel.Name, channel.TypeUrn, channel.Name, channel.FieldType, channel.FieldHandlerName, channel.Enabled, channel.Visible, id, channel.ObjectId, packageIndex, channel.DefaultIcon, smartIndex);
            // The branches compare the URN exactly, in the same spelling as the typeurn list that
            // CanCreate uses.
            if (channel.TypeUrn.Equals("de.selsatia.schema.channels.Timer"))
            {
                var timer = createTimerChannelModel(IdObject.CreateNewId(parentUri, QualifiedName.Channels), channelInformation);
               
                return timer;
            }
            if (channel.TypeUrn.Equals("de.selsatia.schema.channels.SwitchTime"))
            {
                var switchTime = createSwitchTimeChannelModel(IdObject.CreateNewId(parentUri, QualifiedName.Channels), channelInformation);
                return switchTime;
    
            }
            if (channel.TypeUrn.Equals("de.selsatia.schema.channels.SwitchTimeSet"))
            {
                var switchTimeSet = createSwitchTimeSetChannelModel(IdObject.CreateNewId(parentUri, QualifiedName.Channels), channelInformation);
                return switchTimeSet;
            }
            // Reached when Create is called for a URN outside the three, for example without
            // asking CanCreate first; Create does not check the host type.
            throw new NotSupportedException();
        }
    }
}

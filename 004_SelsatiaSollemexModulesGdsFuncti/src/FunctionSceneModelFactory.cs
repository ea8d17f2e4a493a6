/*
 * Builds function-scene channel models from package channel definitions, as one of the
 * IChannelModelFactory implementations. A caller asks CanCreate whether a package channel belongs
 * here, then calls Create. Create has the injected IChannelInformationCreator resolve the
 * channel's name and indexes, makes a new channel id under the parent URI, and passes both to the
 * injected delegate that builds the model. The two injected collaborators are the only instance
 * state.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class FunctionSceneModelFactory : IChannelModelFactory
    {
        public FunctionSceneModelFactory(Func<IIdObject, IChannelInformation, IFunctionSceneModel> createFunctionSceneModel,
            IChannelInformationCreator channelInformationCreator)
        {
            this.createFunctionSceneModel = createFunctionSceneModel;
            this.channelInformationCreator = channelInformationCreator;
        }
        /// <summary>
        /// Lower-cased entity name used when new channel ids are created; the timer factory passes
        /// QualifiedName.Channels itself.
        /// </summary>
        private static readonly string ChannelEntityString = QualifiedName.Channels.ToString().ToLowerInvariant();

        /// <summary>
        /// The match is an exact, case-sensitive comparison on TypeUrn alone; channelHost is not
        /// looked at, so the host type never affects the answer.
        /// </summary>
        public bool CanCreate(IPackageChannelModel channel, IServiceObject channelHost)
        {
            return channel.TypeUrn == "de.selsatia.schema.channels.FunctionScene";
        }

        /// <summary>
        /// index and dependencies are not used; the calculated index, calculated object id, smart
        /// index and existingNames are all handed to the information creator, which settles the
        /// channel's final naming and numbering.
        /// </summary>
        public IChannelModel Create(IPackageChannelModel channel, string parentUri, int index, string smartIndex, int calcualatedIndex, int calculatedObjectId, HashSet<string> existingNames, params IPackageModelBase[] dependencies)
        {
            var channelInformation = channelInformationCreator.Create(channel, existingNames, calculatedObjectId, calcualatedIndex, smartIndex);
            // The id is built from parentUri and QualifiedName.Channels, so the delegate gets
            // identity and channel information already resolved.
            var entityId = IdObject.CreateNewId(parentUri, QualifiedName.Channels);

            return createFunctionSceneModel(entityId, channelInformation);
        }

        private readonly Func<IIdObject, IChannelInformation, IFunctionSceneModel> createFunctionSceneModel;
        private readonly IChannelInformationCreator channelInformationCreator;
    }
}

/*
 * Builds function-timer channel models from package channel definitions for the channel model
 * factory lookup. CanCreate accepts a package channel only by its FunctionTimer type URN. Create
 * then resolves naming and indexes through the injected IChannelInformationCreator, makes a
 * channel id under parentUri, and has the injected delegate build the timer model from the two.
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
    public class FunctionTimerModelFactory : IChannelModelFactory
    {        
        private static readonly string ChannelEntityString = QualifiedName.Channels.ToString().ToLowerInvariant();

        public FunctionTimerModelFactory(Func<IIdObject, IChannelInformation, IFunctionTimerModel> createFunctionTimerModel,
            IChannelInformationCreator channelInformationCreator)
        {
            this.createFunctionTimerModel = createFunctionTimerModel;
            this.channelInformationCreator = channelInformationCreator;
        }

        /// <summary>
        /// Only an exact string match on TypeUrn counts; the host object plays no part here.
        /// </summary>
        public bool CanCreate(IPackageChannelModel channel, IServiceObject channelHost)
        {
            return channel.TypeUrn == "de.selsatia.schema.channels.FunctionTimer";
        }

        /// <summary>
        /// index and dependencies go unused; the calculated values, smart index and existingNames
        /// all go to the information creator instead.
        /// </summary>
        public IChannelModel Create(IPackageChannelModel channel, string parentUri, int index, string smartIndex, int calcualatedIndex, int calculatedObjectId, HashSet<string> existingNames, params IPackageModelBase[] dependencies)
        {
            var channelInformation = channelInformationCreator.Create(channel, existingNames, calculatedObjectId, calcualatedIndex, smartIndex);
            var entityId = IdObject.CreateNewId(parentUri, QualifiedName.Channels);
            return createFunctionTimerModel(entityId, channelInformation);
        }
        private readonly Func<IIdObject, IChannelInformation, IFunctionTimerModel> createFunctionTimerModel;
        private readonly IChannelInformationCreator channelInformationCreator;
    }
}

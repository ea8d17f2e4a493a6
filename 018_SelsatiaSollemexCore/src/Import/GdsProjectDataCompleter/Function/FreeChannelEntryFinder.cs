/*
 * For each association, finds the associated function entry and a free channel entry on the same
 * physical device to take it over. The finder reads ChannelTypeUrn from the conflicting channel's
 * content. It takes the device id from the parent of the channel's parent URI and opens a
 * short-lived repository to look the device up. The first suitable free channel is then mapped
 * back to its XML entry through the lazily resolved entity retriever. The pairs are collected in a
 * ConflictingChannelsResult, and a function with no free channel is paired with null. The
 * retriever passed to the public Find is used only to locate the functions; every later lookup
 * uses the one resolved from the scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    /// <summary>
    /// Looks for a free channel on the same device with the same channel type URN to take over a
    /// conflicting channel. Channels released by the OBVOBEX side are preferred over channels released
    /// by the device side.
    /// </summary>
    public class FreeChannelEntryFinder : IFreeChannelEntryFinder
    {
        private readonly IFreeChannelService freeChannelService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IKeyFactory keyFactory;
        /// <summary>
        /// Despite its name, this field holds an IEntityRetriever resolved lazily from the scope.
        /// GetDeviceChannel and the key lookups use it.
        /// </summary>
        private readonly Lazy<IEntityRetriever> entries;
        private readonly IEntityLifetimeService entityLifetimeService;

        public FreeChannelEntryFinder(IFreeChannelService freeChannelService,
                                      IRepositoryFactory repositoryFactory,
                                      Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
                                      IRuntimeScope scope,
                                      IKeyFactory keyFactory)
        {
            this.freeChannelService = freeChannelService;
            this.repositoryFactory = repositoryFactory;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.keyFactory = keyFactory;
            entries = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
            entityLifetimeService = scope.Resolve<IEntityLifetimeService>();
        }

        public ConflictingChannelsResult Find(IEnumerable<IAssocEntry> associationEntries, IEntityRetriever entityRetriever)
        {
            var result = new ConflictingChannelsResult();
            foreach (var associationEntry in associationEntries)
            {
                // Every association adds one pair to the result, even when no free channel is
                // found.
                IXmlEntry function = entityRetriever?.GetAssociatedEntry(associationEntry, EntityType.Function);
                result.Add(function, Find(function));
            }

            return result;
        }

        private IXmlEntry Find(IXmlEntry conflictingChannel)
        {
            var typeUrn = xmlInterpreterCreator(conflictingChannel.Content)
               .GetNodeValue("ChannelTypeUrn");
            var id = new IdObject(conflictingChannel.GetParentUri());
            // The using declaration disposes the repository when Find returns. All work with it
            // happens inside GetFirstFreeChannel before then.
            using var repository = repositoryFactory.CreateRepository();
            var deviceId = repository.GetCachedModelById<IPhysicalDeviceModel>(id.GetParentId()).Id;
            var channel = GetFirstFreeChannel(deviceId, repository, entries.Value, typeUrn);
            return GetDeviceChannel(channel);
        }

        private IChannelModel GetFirstFreeChannel(IIdObject deviceId, IRepository repository, IEntityRetriever entityRetriever, string channelTypeUrn)
        {
            // OBVOBEX-released channels are tried first; device-released channels are only the
            // fallback when none qualifies.
            return GetChannelReleasedByObvobex(repository, entityRetriever, deviceId, channelTypeUrn)
                ?? GetChannelReleasedByDevice(repository, deviceId, channelTypeUrn);
        }

        /// <summary>
        /// Walks the channels in service order and returns the first one that either is disabled in
        /// its device entry or has no associated function datapoint with a new key. For example, if
        /// channel A is enabled and has a new key, it is skipped, and a disabled channel B after it
        /// is returned. If nothing qualifies, the result is null.
        /// </summary>
        private IChannelModel GetChannelReleasedByObvobex(IRepository repository, IEntityRetriever entityRetriever, IIdObject deviceId, string channelTypeUrn)
        {
            var allChannels = freeChannelService.GetChannels(deviceId, repository, channelTypeUrn, false);
            foreach (IChannelModel channel in allChannels)
            {
                var deviceChannel = GetDeviceChannel(channel);
                if (!ChannelEnabled(deviceChannel))
                {
                    return channel;
                }

                IEnumerable<IKey> keysOfPhysicalAddresses = GetKeysOfAssociatedFunctions(deviceChannel, entityRetriever);
                if (!entityLifetimeService.AnyNewKey(keysOfPhysicalAddresses))
                {
                    return channel;
                }
            }

            return null;
        }

        private IChannelModel GetChannelReleasedByDevice(IRepository repository, IIdObject deviceId, string channelTypeUrn)
        {
            // The true flag asks the service for the device-side channel set, the counterpart of
            // the false flag used for OBVOBEX-released channels.
            var allChannels = freeChannelService.GetChannels(deviceId, repository, channelTypeUrn, true);

            // A device-released channel qualifies only if it is disabled and its associated
            // function existed at the last commissioning. A channel without an associated function
            // has a null key for this check.
            return allChannels
               .FirstOrDefault(channel =>
                               {
                                   IXmlEntry deviceChannel = GetDeviceChannel(channel);
                                   return !ChannelEnabled(deviceChannel) && entityLifetimeService.ExistedLastCommissioning(GetKeyOfAssociatedFunction(channel, repository));
                               });
        }

        private bool ChannelEnabled(IXmlEntry entryOfFreeChannel)
        {
            // The "Enabled" flag is read from the entry content as a typed bool custom value.
            return xmlInterpreterCreator(entryOfFreeChannel.Content)
               .GetCustomTypeValue<bool>("Enabled");
        }

        private IXmlEntry GetDeviceChannel(IChannelModel channel)
        {
            // A null channel, or an entity that is not an IXmlEntry, gives null.
            return channel == null
                ? null
                : entries.Value.GetBy(channel.Id) as IXmlEntry;
        }

        private IKey GetKeyOfAssociatedFunction(IChannelModel channel, IRepository repository)
        {
            // Only the first function associated through the function-sensor-channel relation is
            // used. A null collection or an empty one gives a null id and a null key.
            IIdObject functionId = repository.GetAssociatedEntities<IServiceObject>(channel, QualifiedName.CFUNCTIONSENSORCHANNEL)
                ?.FirstOrDefault()
                ?.Id;
            return functionId == null
                ? null
                : keyFactory.Create(functionId);
        }

        private IEnumerable<IKey> GetKeysOfAssociatedFunctions(IXmlEntry channel, IEntityRetriever entityRetriever)
        {
            var functions = entityRetriever.GetAssociatedEntries(channel, EntityType.FunctionDatapoint);
            // A null association list produces null rather than an empty sequence.
            return functions?.Select(function => function.Key);
        }
    }
}

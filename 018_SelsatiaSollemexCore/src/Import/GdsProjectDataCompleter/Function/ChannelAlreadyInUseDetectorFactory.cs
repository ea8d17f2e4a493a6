/*
 * Adapts the channel-in-use detector to the collision-detector interface. On every check it
 * resolves the repository and entity lifetime service from the merge scope, builds a fresh
 * detector through the injected delegate and forwards the association to it. Nothing is cached
 * between calls, so each check uses whatever those services resolve to at that moment.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class ChannelAlreadyInUseDetectorFactory : ICollisionDetector
    {
        private readonly IRuntimeScope                                         mergeScope;
        private readonly Func<IRepository, IEntityLifetimeService, IChannelAlreadyInUseDetector> createChannelAlreadyInUseDetector;

        public ChannelAlreadyInUseDetectorFactory(IRuntimeScope mergeScope,
                                                   Func<IRepository, IEntityLifetimeService, IChannelAlreadyInUseDetector> createChannelAlreadyInUseDetector)
        {
            this.mergeScope = mergeScope;
            this.createChannelAlreadyInUseDetector = createChannelAlreadyInUseDetector;
        }

        /// <summary>
        /// A new detector is constructed per call, so filtering many associations costs one
        /// construction and two scope resolutions for each one.
        /// </summary>
        public bool ChannelAlreadyInUse(IAssocEntry associationEntry)
        {
            return createChannelAlreadyInUseDetector(
                                                     mergeScope.Resolve<IRepository>(),
                                                     mergeScope.Resolve<IEntityLifetimeService>())
                  .ChannelAlreadyInUse(associationEntry);
        }
    }
}

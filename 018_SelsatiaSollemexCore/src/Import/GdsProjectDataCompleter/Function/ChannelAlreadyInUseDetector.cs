/*
 * Supplies the state a channel-in-use detector works with: a repository of cached models, an
 * entity lifetime service, a logger and a fixed set of channel-based association names. The lookup
 * helper turns an association end into the channel model the repository caches for it.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal partial class ChannelAlreadyInUseDetector: IChannelAlreadyInUseDetector
    {
        private readonly IRepository repository;
        private readonly IEntityLifetimeService entityLifetimeService;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelAlreadyInUseDetector));

        /// <summary>
        /// Association names treated as channel-based: button-to-channel inclusion and channel
        /// views.
        /// </summary>
        private static readonly IEnumerable<QualifiedName> ChannelBasedAssociations = new QualifiedName[]
        {
            QualifiedName.ButtonIncludesChannel,
            QualifiedName.ChannelViews
        };

        public ChannelAlreadyInUseDetector(IRepository repository,
                                           IEntityLifetimeService entityLifetimeService)
        {
            this.repository           = repository;
            this.entityLifetimeService = entityLifetimeService;
        }

        /// <summary>
        /// Resolves an association end to the channel model cached in the repository under the
        /// end's Uid; a null end passes a null Uid to the repository rather than stopping here.
        /// </summary>
        private IChannelModel GetCurrentObvobexChannelFromConfigurationService(IAssocEndEntry assocEndEntry)
        {
            return repository.GetCachedModelById<IChannelModel>(assocEndEntry?.Uid);
        }
    }
}

/*
 * Finds a function's channel associations that collide with channels already in use and hands them
 * to a resolver, which maps them to free channels. The handler asks the entity retriever for
 * associations under two association names and removes duplicates. It filters them through the
 * collision detector and calls the resolver only when at least one conflict remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class ChannelAlreadyInUseHandler : ICollisionHandler
    {
        private readonly ICollisionDetector            collisionDetector;
        private readonly ICollisionResolver            collisionResolver;
        /// <summary>
        /// Lazy, so the retriever is resolved from the scope on the first CheckAndResolve and not
        /// when the handler is built.
        /// </summary>
        private readonly Lazy<IEntityRetriever>        entityRetriever;
        private readonly IList<QualifiedName>          targetAssocs = new[]
                                                                      {
                                                                          QualifiedName.SystemIncludesChannelGuid,
                                                                          QualifiedName.ChannelSchutzFenster2Wind,
                                                                      };
        public ChannelAlreadyInUseHandler(ICollisionDetector collisionDetector,
                                          ICollisionResolver collisionResolver,
                                          IRuntimeScope      scope)
        {
            this.collisionDetector = collisionDetector;
            this.collisionResolver = collisionResolver;
            entityRetriever        = new Lazy<IEntityRetriever>(scope.Resolve<IEntityRetriever>);
        }

        public void CheckAndResolve(IXmlEntry function, IEnumerable<IEntry> deviceEntries)
        {
            // An association reached through both target names appears once per name; DistinctBy
            // keeps the first per Uid, so the detector and resolver see each association once. For
            // example, the same Uid found under both names yields one element.
            var conflictingChannels = targetAssocs
                                     .SelectMany(target => entityRetriever.Value?.GetAssociationsAssociatedWith(function, target))
                                     .DistinctBy(assoc => assoc.Uid)
                                     .Where(collisionDetector.ChannelAlreadyInUse)
                                     .ToArray();
            // The query was materialised with ToArray, so the detector runs once per association
            // and the resolver receives exactly the array that was tested.
            if (conflictingChannels.Any())
            {
                collisionResolver.MapToFreeChannel(conflictingChannels, deviceEntries);
            }
        }
    }
}

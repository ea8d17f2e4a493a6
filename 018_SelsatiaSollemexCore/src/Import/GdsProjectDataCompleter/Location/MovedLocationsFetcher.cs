/*
 * Picks, from the location entries belonging to the given device entries, those whose key's
 * relative URI differs from the one the key factory builds from their cached service object's id.
 * Entries without a cached service object are skipped. The iterator is deferred, so nothing is
 * fetched or compared until the caller enumerates it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location
{
    internal class MovedLocationsFetcher : IMovedLocationsFetcher
    {
        private readonly ILocationFetcher entryFetcher;
        private readonly IKeyFactory keyFactory;
        private readonly IRepository repository;

        public MovedLocationsFetcher(ILocationFetcher entryFetcher, IKeyFactory keyFactory, IRepository repository)
        {
            this.entryFetcher = entryFetcher;
            this.keyFactory = keyFactory;
            this.repository = repository;
        }

        public IEnumerable<IXmlEntry> Execute(IEnumerable<IEntry> deviceEntries)
        {
            var locationEntries = entryFetcher.GetEntries(deviceEntries);
            foreach (var locationEntry in locationEntries)
            {
                var serviceObject = repository.GetCachedModelById<IServiceObject>(locationEntry.GetEntityId());
                // A location counts as moved only when its service object is cached and the two
                // relative URIs differ.
                if (serviceObject != null && !locationEntry.Key.RelativeUri.Equals(keyFactory.Create(serviceObject.Id).RelativeUri))
                {
                    yield return locationEntry;
                }
            }
        }
    }
}

/*
 * Reports whether an entity category has a registered parser by checking the Autofac metadata
 * attached to each parser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Metadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.ConfigurationService;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    public class ConcreteModelAvailability : IConcreteModelAvailability
    {
        private readonly IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> entityParsers;

        public ConcreteModelAvailability(IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> entityParsers)
        {
            this.entityParsers = entityParsers;
        }

        public bool GetAvailability(EntityType category)
        {
            // Reads only the metadata, so no parser is built through its Lazy wrapper; with no
            // parsers registered the result is false.
            return entityParsers.Any(ep => ep.Metadata.Category == category);
        }
    }
}

/*
 * Picks the entity parser for a model or for a feed item from a collection of lazily created
 * parsers tagged with metadata. For a model, the metadata's Model type must equal the model's
 * exact runtime type. For a feed item, each parser of the item's category is asked CanExecute.
 * Both lookups use Single, so zero or several matches throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using Autofac.Features.Metadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core
{
    public class ParserRegistration : IParserRegistration
    {
        private readonly IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> parserMetaDataCollection;

        public ParserRegistration(IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> parserMetaDataCollection)
        {
            this.parserMetaDataCollection = parserMetaDataCollection;
        }

        public IEntityParser GetParserByModel(IServiceObject model)
        {
            var metaData = parserMetaDataCollection.Single(parserMetaData => parserMetaData.Metadata.Model == model.GetType());
            
            // Value.Value forces the Lazy, so only the chosen parser gets created.
            return metaData.Value.Value;
        }

        public IEntityParser GetParserBySyndicationItem(SyndicationItem syndicationItem)
        {
            var category = syndicationItem.GetCategory();
            // Every parser of the matching category is created here to answer CanExecute. The
            // query runs only when Single enumerates it.
            var modelParsers = parserMetaDataCollection.Where(pmd => pmd.Metadata.Category.Equals(category))
                                                             .Select(parserMetaData => parserMetaData.Value.Value)
                                                             .Where(p => p.CanExecute(syndicationItem));

            var parser = modelParsers.Single();

            return parser;
        }
    }
}

/*
 * Indexes lazily created entity parsers from their registration metadata in three ways. It keeps
 * every parser per category in registration order, plus the first parser per model type and the
 * first per interface type. The getters only read these maps, and a parser instance is built the
 * first time its Lazy value is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Metadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Parser
{
    public class ParserRegistration : IParserRegistration
    {
        private readonly IDictionary<EntityType, IList<Lazy<IEntityParser>>> parserList = new Dictionary<EntityType, IList<Lazy<IEntityParser>>>();
        private readonly IDictionary<Type, Lazy<IEntityParser>> parserTypes = new Dictionary<Type, Lazy<IEntityParser>>();

        private readonly IDictionary<Type, Lazy<IEntityParser>> interfaceTypes = new Dictionary<Type, Lazy<IEntityParser>>();

        public ParserRegistration(IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> parserMetaDataCollection)
        {
            foreach (var parserRegistration in parserMetaDataCollection)
            {
                if (!this.parserList.ContainsKey(parserRegistration.Metadata.Category))
                {
                    this.parserList.Add(parserRegistration.Metadata.Category, new List<Lazy<IEntityParser>>());
                }

                this.parserList[parserRegistration.Metadata.Category].Add(parserRegistration.Value);

                // Later registrations for a model or interface type that is already known are
                // ignored here; they stay reachable only through their category.
                if (parserRegistration.Metadata.Model != null)
                {
                    if (!this.parserTypes.ContainsKey(parserRegistration.Metadata.Model))
                    {
                        this.parserTypes.Add(parserRegistration.Metadata.Model, parserRegistration.Value);
                    }
                }

                if (parserRegistration.Metadata.Interface != null)
                {
                    if (!interfaceTypes.ContainsKey(parserRegistration.Metadata.Interface))
                    {
                        interfaceTypes.Add(parserRegistration.Metadata.Interface, parserRegistration.Value);
                    }
                }
            }
        }

        public IEntityParser GetParserByModel(IServiceObject model)
        {
            // Looks up the exact runtime type, not its base types; a type with no registration
            // raises KeyNotFoundException from the dictionary indexer.
            return this.parserTypes[model.GetType()].Value;
        }

        public IEnumerable<IEntityParser> GetParsersByCategory(EntityType entityType)
        {
            if (!parserList.ContainsKey(entityType))
            {
                IEnumerable<IEntityParser> emptyEnumerable = new List<IEntityParser>();
                return emptyEnumerable;
            }

            return this.parserList[entityType].Select(parserReg => parserReg.Value);
        }

        public IEntityParser GetParserByInterface<T>(T model)
        {
            // The key is the type argument T as the calling code sees it, so the runtime type of
            // the argument plays no part; an unregistered T gives null.
            return interfaceTypes.ContainsKey(typeof(T)) ? interfaceTypes[typeof(T)].Value : null;
        }

        public IEntityParser GetSuitableParser(EntityType category, XElement xml)
        {
            // FirstOrDefault stops at the first parser whose CanExecute accepts the element, so
            // only parsers up to that one are created. If none matches, or the category is
            // unknown, the result is null.
            return GetParsersByCategory(category).FirstOrDefault(parserCandidate => parserCandidate.CanExecute(xml));
        }
    }
}

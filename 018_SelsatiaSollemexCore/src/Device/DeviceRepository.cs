/*
 * Builds two lazily loaded lookups from one sequence of project entries. The first maps keys to
 * service objects and comes from the entity factory. The second maps keys to association links:
 * entries of the association entry type are keyed by file name through the key creator, parsed,
 * then wrapped by the keyed-link creator. Building the association map forces the entity map to be
 * built first. The async getters wrap synchronous results with Task.FromResult, Update replaces
 * entities in place, and Dispose empties only maps that were built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Device
{
    internal class DeviceRepository : IDeviceRepository, IDisposable
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceRepository));
        private static readonly TypeConverter EntityConverter = TypeDescriptor.GetConverter(typeof(EntityType));
        private readonly Func<IAssociationLinkParser> associationLinkParserCreator;

        private readonly IModelXmlFactory modelFactory;
        private readonly Func<string, IKey> keyCreator;

        private readonly Lazy<IDictionary<IKey, IServiceObject>> entities;
        private readonly Lazy<IDictionary<IKey, IKeyedAssociationLink>> associationsDictionary;
        private readonly Func<IAssociationLink, IKeyedAssociationLink> createKeyedAssocEntry;

        public DeviceRepository(IEnumerable<IEntry> projectZip, Func<IAssociationLinkParser> associationLinkParserCreator,
            IModelXmlFactory modelFactory, Func<string, IKey> keyCreator, Func<IAssociationLink, IKeyedAssociationLink> createKeyedAssocEntry, 
            IEntityFactory entityFactory, IDictionary<IKey, IServiceObject> keyValueServiceObjectDictionary = null)
        {
            this.associationLinkParserCreator = associationLinkParserCreator;
            this.modelFactory = modelFactory;
            this.keyCreator = keyCreator;
            this.createKeyedAssocEntry = createKeyedAssocEntry;
            // The entity factory runs on the first read of entities.Value, not here. The entry
            // sequence is therefore enumerated later, once for each map, and must still be
            // readable then.
            entities = new Lazy<IDictionary<IKey, IServiceObject>>(() => entityFactory.Create(projectZip));
            associationsDictionary = new Lazy<IDictionary<IKey, IKeyedAssociationLink>>(() => ReadAssociationContent2(projectZip));
        }

        public Task<IServiceObject> GetEntityAsync(IKey key)
        {
            return Task.FromResult(GetEntity<IServiceObject>(key));
        }

        public T GetEntity<T>(IKey key) where T : class
        {
            if (entities.Value.ContainsKey(key))
            {
                // The `as` cast yields null when the stored object is not a T, so a wrong type
                // looks the same as a missing key.
                return entities.Value[key] as T;
            }
            return default(T);
        }

        public Task<IKeyedAssociationLink> GetAssociationAsync(IKey associationId)
        {
            return Task.FromResult(GetAssociation(associationId));
        }

        public IKeyedAssociationLink GetAssociation(IKey associationId)
        {
            if (associationsDictionary.Value.ContainsKey(associationId))
            {
                return associationsDictionary.Value[associationId];
            }
            return null;
        }

        public IEnumerable<IKey> GetAssociatedKeys(IKey sourceEntityId, QualifiedName associationName)
        {
            // Query is deferred and runs on enumeration. It keeps associations whose key's
            // qualified name matches and whose link involves the source Id, then yields each
            // link's first target key other than the source. First throws if every target key
            // equals the source key.
            return associationsDictionary.Value
                .Where(keyValuePair => associationName.Equals(keyValuePair.Key.QualifiedNameEnum))
                .Where(channelAssociation => channelAssociation.Value.IsAssociatedWith(sourceEntityId.Id))
                .Select(keyValuePair => keyValuePair.Value.TargetKeys.First(key => !sourceEntityId.Equals(key)));
        }

        public IEnumerable<T> GetAssociatedEntities<T>(IKey sourceEntityId, QualifiedName associationName)
            where T : class
        {
            // An element is null wherever GetEntity finds no entry for the key or the entity is
            // not a T.
            return GetAssociatedKeys(sourceEntityId, associationName).Select(GetEntity<T>);
        }

        public void Update(IKey key, XElement updatedXml)
        {
            // Maps the XML element's local name to an EntityType through the enum's type
            // converter. Only a null result takes the logging branch below.
            object entityFromString = EntityConverter.ConvertFromString(updatedXml.Name.LocalName);
            if (entityFromString != null)
            {
                // When modelFactory is null, the key is set to null instead of being removed.
                IServiceObject createServiceObject =
                    modelFactory?.CreateServiceObject((EntityType) entityFromString, updatedXml, key.IdObject);
                // The indexer adds or overwrites the entry, and it builds the entity map if it is
                // not yet loaded.
                entities.Value[key] = createServiceObject;
            }
            else
            {
                Log.Info($"Skipped unknown entity type {updatedXml.Name.LocalName} of {key}");
            }
        }

        public IEnumerable<KeyValuePair<IKey, IServiceObject>> GetEntities(Predicate<IKey> match)
        {
            // Deferred filter over the live map, so the predicate runs only when the caller
            // enumerates.
            return entities.Value
                .Where(keyValuePair => match(keyValuePair.Key));
        }

        public void Dispose()
        {
            // IsValueCreated keeps Dispose from parsing the project just to clear the result.
            if (entities.IsValueCreated)
            {
                entities.Value.Clear();
            }
            if (associationsDictionary.IsValueCreated)
            {
                associationsDictionary.Value.Clear();
            }
        }

        private IDictionary<IKey, IKeyedAssociationLink> ReadAssociationContent2(IEnumerable<IEntry> zipFile)
        {
            // Only reading Value matters: the entity factory runs before any association is
            // parsed. The local is otherwise unused.
            if (!entities.IsValueCreated)
            {
                IDictionary<IKey, IServiceObject> value = entities.Value;
            }
            return CreateAssociationDictionaryFromZip(zipFile);
        }

        private IKey CreateKey(IEntry entry)
        {
            return keyCreator(entry.FileName);
        }

        private IDictionary<IKey, IKeyedAssociationLink> CreateAssociationDictionaryFromZip(
            IEnumerable<IEntry> entries)
        {
            // ToDictionary throws if two association entries produce equal keys from their file
            // names.
            return entries.OfType<IAssocEntry>().ToDictionary(CreateKey, CreateKeyedAssociationLink);
        }

        private IKeyedAssociationLink CreateKeyedAssociationLink(IAssocEntry entry)
        {
            // Yields a null link when the keyed-link creator is null.
            return createKeyedAssocEntry?.Invoke(CreateAssociationLink(entry));
        }

        private IAssociationLink CreateAssociationLink(IAssocEntry entry)
        {
            // A new parser is created for every entry; with no parser creator the link is null.
            return associationLinkParserCreator?.Invoke().Parse(entry.Content);
        }
    }
}

/*
 * Builds a dictionary from key to service object out of a project's archive entries. Each entry's
 * key comes from the key factory applied to its file name. XML entries become model objects
 * through the model factory, which is given the entity type read from the document's root element
 * name. Binary entries become FileModel objects that hold a copy of their bytes. All XML entries
 * are enumerated before any binary ones and both go into a single ToDictionary call, so two
 * entries that produce equal keys make it throw instead of one replacing the other. Entries that
 * are neither XML nor binary are skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Device
{
    internal class EntityFactory : IEntityFactory
    {
        private readonly IModelXmlFactory modelFactory;

        private readonly IKeyFactory keyFactory;

        public EntityFactory(IModelXmlFactory modelFactory, IKeyFactory keyFactory)
        {
            this.modelFactory = modelFactory;
            this.keyFactory = keyFactory;
        }

        public IDictionary<IKey, IServiceObject> Create(IEnumerable<IEntry> projectZip)
        {
            return ReadProjectContent(projectZip);
        }

        private static byte[] GetBinEntryContent(IBinEntry binEntry)
        {
            // A missing entry or stream yields a zero-length array, so the FileModel still gets
            // non-null data.
            if (binEntry == null || binEntry.Stream == null)
            {
                return new byte[0];
            }

            byte[] array;
            // The bytes are read from a clone of the stream, and only the clone is disposed here;
            // the entry's own stream is left open.
            using (MemoryStream memoryStream = binEntry.Stream.CloneStream())
            {
                array = memoryStream.ToArray();
            }
            return array;
        }

        private IDictionary<IKey, IServiceObject> ReadProjectContent(IEnumerable<IEntry> zipFile)
        {
            return CreateModelDictionaryFromXmlEntities(zipFile);
        }

        private IDictionary<IKey, IServiceObject> CreateModelDictionaryFromXmlEntities(IEnumerable<IEntry> entries)
        {
            // An entry that implements both IXmlEntry and IBinEntry is picked up by both queries
            // and so produces a duplicate key.
            return (from keyValuePair in (from xmlEntry in entries.OfType<IXmlEntry>()
                    select ToKeyValuePair(xmlEntry)).Concat(from binEntry in entries.OfType<IBinEntry>()
                    select ToKeyValuePair(binEntry))
                select keyValuePair).
                ToDictionary((KeyValuePair<IKey, IServiceObject> keyValuePair) => { return keyValuePair.Key; },
                    (KeyValuePair<IKey, IServiceObject> kvp) => { return kvp.Value; });
        }

        private KeyValuePair<IKey, IServiceObject> ToKeyValuePair(IXmlEntry xmlEntry)
        {
            IKey key = this.keyFactory.Create(xmlEntry.FileName);
            IServiceObject value = this.CreateServiceObject(key, xmlEntry);
            return new KeyValuePair<IKey, IServiceObject>(key, value);
        }

        private KeyValuePair<IKey, IServiceObject> ToKeyValuePair(IBinEntry binEntry)
        {
            IKey key = this.keyFactory.Create(binEntry.FileName);
            IServiceObject value = this.CreateBinObject(key, binEntry);
            return new KeyValuePair<IKey, IServiceObject>(key, value);
        }

        private IServiceObject CreateServiceObject(IKey key, IXmlEntry xmlEntry)
        {
            // With no model factory the key still goes into the dictionary, with a null value.
            return this.modelFactory?.CreateServiceObject(this.GetEntityType(xmlEntry.Content), xmlEntry.Content, key.IdObject);
        }

        private IServiceObject CreateBinObject(IKey key, IBinEntry binEntry)
        {
            return new FileModel(key.IdObject) { Data = GetBinEntryContent(binEntry) };
        }

        /// <summary>
        /// An element name that the converter does not map to an EntityType falls back to Undefined.
        /// </summary>
        private EntityType GetEntityType(XElement element)
        {
            EntityType? entityType = (EntityType?)EntityConverter.ConvertFromString(element?.Name?.LocalName);
            if (!entityType.HasValue)
            {
                return EntityType.Undefined;
            }
            return entityType.GetValueOrDefault();
        }

        /// <summary>
        /// Looked up once and shared by every instance of the factory.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter EntityConverter =
            System.ComponentModel.TypeDescriptor.GetConverter(typeof(EntityType));
    }
}

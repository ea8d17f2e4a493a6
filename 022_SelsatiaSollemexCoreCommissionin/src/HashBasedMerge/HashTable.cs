/*
 * Maps keys to hash strings by wrapping a private dictionary, and offers insertion, lookup and
 * enumeration; entries are only ever added, never removed.
 */
using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class HashTable : IHashTable
    {
        public IEnumerable<IKey> Keys => dictionary.Keys;
        /// <summary>
        /// The indexer throws when the key is absent; TryGetValue is the lookup that does not
        /// throw.
        /// </summary>
        public string this[IKey entityPath] => dictionary[entityPath];

        private readonly IDictionary<IKey, string> dictionary = new Dictionary<IKey, string>();

        public void Add(IKey key, string hash)
        {
            // Adding a key equal to one already stored throws, so each key holds at most one hash.
            dictionary.Add(key, hash);
        }

        public bool ContainsKey(IKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool ContainsEntity(IIdObject key)
        {
            // Builds an entity key with the xml file type from the object's URI and looks it up.
            return dictionary.ContainsKey(KeyFactory.CreateEntityKey(key));
        }

        public bool TryGetValue(IKey key, out string value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public IEnumerator<KeyValuePair<IKey, string>> GetEnumerator()
        {
            return dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

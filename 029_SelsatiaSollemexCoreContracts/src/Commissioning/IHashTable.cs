/*
 * Maps archive keys to hash strings and can be enumerated as key-hash pairs. Lookup works by key
 * or by entity id, and TryGetValue handles keys that may be absent.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IHashTable : IEnumerable<KeyValuePair<IKey, String>>
    {
        IEnumerable<IKey> Keys { get; }
        String this[IKey entityPath] { get; }
        void Add(IKey key, String hash);
        Boolean ContainsKey(IKey key);
        Boolean ContainsEntity(IIdObject key);
        Boolean TryGetValue(IKey key, out String value);
    }
}

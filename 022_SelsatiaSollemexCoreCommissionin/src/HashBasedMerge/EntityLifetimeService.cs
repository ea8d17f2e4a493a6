/*
 * Tells whether keys, file names or service objects were present in the last commissioning by
 * looking them up in the hash table given at construction. File names and object ids are first
 * turned into keys by the key factory.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class EntityLifetimeService : IEntityLifetimeService
    {
        private readonly IHashTable lastCommissioningHashTable;
        private readonly IKeyFactory keyFactory;

        public EntityLifetimeService(IHashTable lastCommissioningHashTable, IKeyFactory keyFactory)
        {
            this.lastCommissioningHashTable = lastCommissioningHashTable;
            this.keyFactory                 = keyFactory;
        }

        public bool AnyNewKey(IEnumerable<IKey> keys) => keys?.Any(key => !ExistedLastCommissioning(key)) == true;
        public bool ExistedLastCommissioning(IKey key) => key != null && lastCommissioningHashTable.ContainsKey(key);
        public bool ExistedLastCommissioning(string fileName) => !string.IsNullOrEmpty(fileName) && ExistedLastCommissioning(keyFactory.Create(fileName));
        /// <summary>
        /// A null key factory gives a null key, which counts as absent, so the object is reported
        /// as new.
        /// </summary>
        public bool EntityIsNew(IServiceObject serviceObject) => !ExistedLastCommissioning(keyFactory?.Create(serviceObject.Id));
    }
}

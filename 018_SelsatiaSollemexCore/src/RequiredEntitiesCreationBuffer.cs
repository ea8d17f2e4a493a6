/*
 * Caches service objects by key so that each key's factory runs at most once. Later calls return
 * the stored object cast to the requested type.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core
{
    public class RequiredEntitiesCreationBuffer : IRequiredEntitiesCreationBuffer
    {
        private readonly Dictionary<object, IServiceObject> buffer = new Dictionary<object, IServiceObject>();

        public TValue CreateOrGetObject<TKey, TValue>(TKey key, Func<TValue> create) where TValue : class, IServiceObject
        {
            if (!buffer.ContainsKey(key))
            {
                buffer.Add(key, create());
            }

            // Keys are compared as objects, so 5 and 5L are different keys. If an object of
            // another type is cached under the key, this cast throws.
            return (TValue)buffer[key];
        }
    }
}

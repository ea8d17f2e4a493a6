/*
 * Disposable store of device service objects keyed by IKey. It offers asynchronous single lookups
 * for entities and association links, XML updates per key, predicate scans that yield key-object
 * pairs, and typed lookups by key or by a qualified association name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceRepository : IDisposable
    {
        Task<IServiceObject> GetEntityAsync(IKey key);

        Task<IKeyedAssociationLink> GetAssociationAsync(IKey associationId);

        void Update(IKey key, XElement updatedXml);

        IEnumerable<KeyValuePair<IKey, IServiceObject>> GetEntities(Predicate<IKey> match);

        IEnumerable<T> GetAssociatedEntities<T>(IKey sourceEntityId, QualifiedName associationName)
            where T : class;

        T GetEntity<T>(IKey key) where T : class;
    }
}

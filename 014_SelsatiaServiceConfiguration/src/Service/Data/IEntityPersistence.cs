/*
 * Provides read and delete operations for entities addressed by RestUri: it fetches a whole
 * collection, fetches entities by URL together with a data-model ICollection, and fetches a single
 * entity. It also checks whether an entity exists, and Delete receives an IEventCollection
 * alongside the URL.
 */
using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.Data
{
    public interface IEntityPersistence
    {
        IEnumerable<IEntity> GetCollection(RestUri url);

        IEnumerable<IEntity> Get(RestUri url, ICollection collection);

        IEntity GetEntity(RestUri url);

        void Delete(RestUri url, IEventCollection eventCollection);

        bool Exists(RestUri url);
    }
}

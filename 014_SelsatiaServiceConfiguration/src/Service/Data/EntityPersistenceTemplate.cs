/*
 * Base for entity persistence in a template-method shape. The public GetCollection, GetEntity and
 * Delete methods check that the URL addresses the right kind of resource, look up its collection
 * through the data model service, and reject collections that are neither entity nor file
 * collections. Only then do they call the abstract hook a subclass implements. Delete additionally
 * requires a modifiable, writeable collection, and the writeability and multiplicity helpers are
 * shared with subclasses for their own write paths.
 */
using System;
using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Utils.ToString;

namespace Selsatia.Service.Configuration.Service.Data
{
    public abstract class EntityPersistenceTemplate : IEntityPersistence
    {
        /// <summary>
        /// Source of data models for URLs; every collection lookup here and in subclasses goes
        /// through it.
        /// </summary>
        protected readonly IDataModelService DataModelService;

        protected EntityPersistenceTemplate(IDataModelService dataModelService)
        {
            DataModelService = dataModelService;
        }

        /// <exception cref="OperationNotAllowedException">When url does not addresses a collection.</exception>
        public IEnumerable<IEntity> GetCollection(RestUri url)
        {
            // The URL type is checked before the collection is resolved, so an entity URL is
            // refused here even if its collection exists.
            ThrowExceptionWhenIsNotCollectionAddressed(url);
            ICollection collection = CheckAndGetCollection(url);
            return GetCollectionConcrete(url, collection);
        }

        /// <exception cref="OperationNotAllowedException">When url does not addresses an entity.</exception>
        public IEntity GetEntity(RestUri url)
        {
            // Mirror of GetCollection: only URLs typed as entities reach the collection lookup and
            // the subclass hook.
            ThrowExceptionWhenIsNotEntityAddressed(url);
            ICollection collection = CheckAndGetCollection(url);
            return GetEntityConcrete(url, collection);
        }

        public abstract bool Exists(RestUri url);

        public abstract IEnumerable<IEntity> Get(RestUri url, ICollection collection);

        protected abstract IEnumerable<IEntity> GetCollectionConcrete(RestUri url, ICollection collection);

        protected abstract IEntity GetEntityConcrete(RestUri url, ICollection collection);

        public void Delete(RestUri url, IEventCollection eventCollection)
        {
            ThrowExceptionWhenIsNotEntityAddressed(url);
            // The cast requires the resolved entity or file collection to be a
            // ModifiableCollection; only then is write access checked.
            ModifiableCollection collection = (ModifiableCollection)CheckAndGetCollection(url);
            ThrowExceptionWhenCollectionIsNotWriteable(url, collection);
            DeleteConcrete(url, eventCollection, collection);
        }

        protected abstract void DeleteConcrete(RestUri url, IEventCollection eventCollection, ICollection collection);

        protected static void ThrowExceptionWhenCollectionIsNotWriteable(Uri url, ModifiableCollection collection)
        {
            // Only Access.Read is refused; any other access value lets the write through.
            if (collection.Access == Access.Read)
            {
                throw new AccessRightViolationException(url);
            }
        }

        /// <summary>
        /// A bounded collection refuses a new entity once the stored count reaches the limit. With
        /// a limit of 1 and one stored entity, 1 &gt;= 1 throws. Unbounded collections skip the
        /// count.
        /// </summary>
        protected void ThrowExceptionWhenMultiplicityIsViolated(Uri url, IXmlEntityRepository repository, ModifiableCollection collection)
        {
            if (!collection.Multiplicity.IsUnbounded)
            {
                if (repository.EntityCount() >= collection.Multiplicity.Value)
                {
                    throw new OperationNotAllowedException(url, string.Format("Multiplicity does not allow to create more entities.({0})", repository));
                }
            }
        }

        protected void ThrowExceptionWhenCollectionIsNotWriteable(Uri url)
        {
            // Resolves both the data model and the collection from the URL string, then applies
            // the same read-only check as the overload above.
            ModifiableCollection collection = (ModifiableCollection)DataModelService.Get(url.ToString()).GetCollection(url.ToString());
            ThrowExceptionWhenCollectionIsNotWriteable(url, collection);
        }

        /// <exception cref="OperationNotAllowedException">When collection is not a entity collection.</exception>
        protected ICollection CheckAndGetCollection(RestUri url)
        {
            ICollection collection = DataModelService.Get(url).GetCollection(url.ToString());
            ThrowExceptionWhenIsNotEntityOrFileCollection(url, collection);
            return collection;
        }

        /// <exception cref="OperationNotAllowedException">When url does not addresses a entity.</exception>
        private static void ThrowExceptionWhenIsNotEntityAddressed(RestUri url)
        {
            if (url.Type != RestUriParser.ResourceType.Entity)
            {
                throw new OperationNotAllowedException(url, "Url must address an entity!");
            }
        }

        /// <exception cref="OperationNotAllowedException">When url does not addresses a collection.</exception>
        private static void ThrowExceptionWhenIsNotCollectionAddressed(RestUri url)
        {
            if (url.Type != RestUriParser.ResourceType.Collection)
            {
                throw new OperationNotAllowedException(url, "Url must address an collection!");
            }
        }

        /// <exception cref="OperationNotAllowedException">When collection is neither an entity nor a file collection.</exception>
        private static void ThrowExceptionWhenIsNotEntityOrFileCollection(RestUri url, ICollection collection)
        {
            // Entity and file collections both pass; any other collection kind throws.
            if (!(collection is EntityCollection) && !(collection is FileCollection))
            {
                throw new OperationNotAllowedException(url,
                                                       string.Format(
                                                           "Addressed collection is not a entity collection!"));
            }
        }
    }
}

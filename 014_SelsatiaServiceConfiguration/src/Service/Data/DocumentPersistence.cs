/*
 * Stores and retrieves XML documents for REST URLs on top of the template base class, which
 * validates the URL and resolves its collection before calling the concrete hooks here. Writes
 * parse the incoming XML into a document, stamp created, modified and author values, apply the
 * collection's constraint, and save the serialized result through an XML repository fetched from
 * the data context for each call. Reads go either to that repository or, for the undo stack
 * collection, to the undo repository. Single-entity reads first walk the stored parent ids up the
 * URL to confirm the entity sits under the ancestors its URL names. Deletes record change events,
 * including one per affected association, before removing the entity.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.BaseSystem.Collection.Collector;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Constraint.V2;
using Selsatia.Service.Configuration.Data;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Query;
using Selsatia.Service.Configuration.Data.Undo;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Event.Args.Builder;
using Selsatia.Service.Configuration.Service.DataModel;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Parser;

namespace Selsatia.Service.Configuration.Service.Data
{
    public class DocumentPersistence : EntityPersistenceTemplate, IDocumentPersistence
    {
        private readonly IDataContext dataContext;
        private readonly IDocumentParser documentParser;
        /// <summary>
        /// Keyed by collection Uid. A collection with no entry has no constraint, so inserts skip
        /// resolution and updates skip the violation check.
        /// </summary>
        private readonly IDictionary<string, IDocumentConstraint> constraintDictionary;
        /// <summary>
        /// May be null, in which case documents keep whatever author they were parsed with.
        /// </summary>
        private readonly string author;
        /// <summary>
        /// Called once per query to get a fresh builder. Where clauses are added to the builder
        /// itself and their return values are discarded, so reusing one builder would carry
        /// conditions from an earlier query into the next.
        /// </summary>
        private readonly Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator;
        private readonly ILinkFactory linkFactory;
        private readonly IEntityKeyFactory entityKeyFactory;

        public DocumentPersistence(IDataContext dataContext, IDataModelService dataModelService, IDocumentParser documentParser, IDictionary<string, IDocumentConstraint> constraintDictionary, string author, Func<IQueryBuilder<EntityColumnProvider>> queryBuilderCreator, ILinkFactory linkFactory, IEntityKeyFactory entityKeyFactory)
            : base(dataModelService)
        {
            this.dataContext = dataContext;
            this.documentParser = documentParser;
            this.constraintDictionary = constraintDictionary;
            this.author = author;
            this.queryBuilderCreator = queryBuilderCreator;
            this.linkFactory = linkFactory;
            this.entityKeyFactory = entityKeyFactory;
        }

        /// <summary>
        /// Returns null when no entity has the key and also when the stored parent chain does not
        /// match the ancestors in the URL. Otherwise the stored XML is parsed back into a document.
        /// </summary>
        public IDocument GetDocument(RestUri entityUrl)
        {
            XmlEntity entity = GetEntityById(entityUrl, entityKeyFactory.FromUrl(entityUrl));
            if (entity == null) return null;
            string content = entity.Content;
            return documentParser.Parse(content);
        }

        public XmlEntity Insert(RestUri url, XElement content)
        {
            // The cast requires the addressed collection to be a ModifiableCollection. The
            // writeable check then rejects read-only collections before any repository is opened.
            ModifiableCollection collection = (ModifiableCollection)DataModelService.Get(url).GetCollection(url.ToString());
            ThrowExceptionWhenCollectionIsNotWriteable((Uri)url, collection);
            using (IXmlEntityRepository xmlRepository = dataContext.FindXmlRepository(url.ToString()))
            {
                // Counts the existing entities before adding, so a collection limited to 3 that
                // already holds 3 is refused.
                ThrowExceptionWhenMultiplicityIsViolated((Uri)url, xmlRepository, collection);
                IDocument document = documentParser.Parse(content);
                DateTime now = DateTime.UtcNow;
                // Created and last-modified get the same instant on insert. Update later keeps
                // Created and moves only the last-modified time.
                SetDocumentProperties(document, now, now);
                XmlEntity entity;
                // Posting to a collection URL generates a new Guid id and appends it to form the
                // entity URL. Posting to an entity URL uses its last part as the id, so the caller
                // chooses it.
                if (url.Type == RestUriParser.ResourceType.Collection)
                {
                    Guid id = Guid.NewGuid();

                    document.Id = id.ToString();
                    entity = CreateXmlEntity(url.AppendId(id.ToString()), document.Serialize(), now);
                }
                else
                {
                    document.Id = url.UriPart;
                    entity = CreateXmlEntity(url, document.Serialize(), now);
                }

                // The entity above was built from an earlier serialization. If the constraint
                // changed the document, it must be serialized again, or the stored content would
                // lack the resolution.
                if (ResolveConstraints(document, xmlRepository, collection))
                {
                    entity.Content = document.Serialize();
                }
                return xmlRepository.Insert(entity);
            }
        }

        public XmlEntity Update(RestUri url, XElement content)
        {
            // The repository is looked up by the URL with its base trimmed, while the key still
            // comes from the full entity URL.
            RestUri collectionUrl = url.TrimmedBaseUri();
            using (IXmlEntityRepository repository = dataContext.FindXmlRepository(collectionUrl.ToString()))
            {
                EntityKey entityId = entityKeyFactory.FromUrl(url);
                var existingEntity = repository.GetById(entityId);
                if (existingEntity == null) throw new ResourceNotFoundException(url.ToString(), "entity to be updated was not found in the repository");

                IDocument document = documentParser.Parse(content);
                document.Id = url.UriPart;
                // Keeps the stored creation time so an update cannot reset it, and stamps a new
                // last-modified time.
                SetDocumentProperties(document, existingEntity.Created, DateTime.UtcNow);

                // The constraint is checked against the documents parsed from the repository, and
                // the removable-flag rule runs only after that passes. Either failure throws
                // before anything is written.
                ThrowExceptionIfConstraintIsViolated(url, document, repository);

                IDocument oldXml = documentParser.Parse(existingEntity.Content);
                CheckRemovableFlag(url, document, oldXml);

                return repository.UpdateById(entityId, document.Serialize());
            }
        }

        /// <summary>
        /// A ResourceNotFoundException from finding the repository or checking the key is reported
        /// as false instead of being raised.
        /// </summary>
        public override bool Exists(RestUri url)
        {
            bool exists = false;
            try
            {
                using (IXmlEntityRepository repository = dataContext.FindXmlRepository(url.ToString()))
                {
                    exists = repository.Exists(entityKeyFactory.FromUrl(url));
                }
            }
            catch (ResourceNotFoundException)
            {
                return false;
            }
            return exists;
        }
        /// <summary>
        /// Matches entities of the given collection Uid whose stored URL starts with the request
        /// URL minus its base. An empty URL drops the prefix condition, leaving only the collection
        /// filter.
        /// </summary>
        public override IEnumerable<IEntity> Get(RestUri url, ICollection collection)
        {
            IQueryBuilder<EntityColumnProvider> queryBuilder = queryBuilderCreator();
            queryBuilder.Where(cp => cp.CollectionUid).Equals(collection.Uid);
            if (!string.IsNullOrEmpty(url.ToString()))
            {
                queryBuilder.Where(cp => cp.Url).StartsWith(url.TrimBase());
            }
            return dataContext.CreateQueryableDocumentRepository().Get(queryBuilder.Build());
        }
        /// <summary>
        /// Unlike Get, there is no collection filter, so entities from any collection match the URL
        /// prefix. An empty URL adds no condition at all.
        /// </summary>
        public IEnumerable<IEntity> GetChildren(RestUri url)
        {
            IQueryBuilder<EntityColumnProvider> queryBuilder = queryBuilderCreator();
            if (!string.IsNullOrEmpty(url.ToString()))
            {
                queryBuilder.Where(cp => cp.Url).StartsWith(url.TrimBase());
            }
            return dataContext.CreateQueryableDocumentRepository().Get(queryBuilder.Build());
        }

        /// <summary>
        /// The undo stack collection is served from the undo repository; every other collection
        /// comes from the document query in Get.
        /// </summary>
        protected override IEnumerable<IEntity> GetCollectionConcrete(RestUri url, ICollection collection)
        {
            if (collection.Uid != Definitions.UndoStackCollectionUid)
            {
                return Get(url, collection);
            }
            return GetUndoStackCollection(url);
        }

        /// <summary>
        /// Same split as for collections: undo stack entries come from the undo repository by key,
        /// and all other entities go through the ancestor-checked repository lookup.
        /// </summary>
        protected override IEntity GetEntityConcrete(RestUri url, ICollection collection)
        {
            EntityKey id = entityKeyFactory.FromUrl(url);
            if (collection.Uid != Definitions.UndoStackCollectionUid)
            {
                return GetEntityById(url, id);
            }
            return GetUndoStackEntity(id);
        }

        /// <summary>
        /// When an event collection is given, the entity delete event and the association delete
        /// events are recorded before the entity is removed. This order matters because the
        /// association lookup queries stored entities under the deleted URL and would find none
        /// afterwards. With a null event collection the entity is deleted without events.
        /// </summary>
        protected override void DeleteConcrete(RestUri url, IEventCollection eventCollection, ICollection collection)
        {
            EntityKey id = entityKeyFactory.FromUrl(url);
            if (eventCollection != null)
            {
                eventCollection.Add(new EntityChangedEventArgsBuilder().WithAction(id, url, ChangeAction.Delete).WithChangedTime(DateTime.Now).Build());
                TriggerAssociationEventsForEntitiesToBeDeleted(url, collection, eventCollection);
            }
            using (IXmlEntityRepository xmlRepository = dataContext.FindXmlRepository(url.ToString()))
            {
                xmlRepository.DeleteById(id);
            }
        }

        /// <summary>
        /// Only applies when both versions are user group documents. Turning Removable from false
        /// back to true is refused, while true to false and unchanged values pass.
        /// </summary>
        private static void CheckRemovableFlag(RestUri requestUrl, IDocument newEntity, IDocument oldEntity)
        {
            var newUserGroup = newEntity as IUserGroupDocument;
            var oldUserGroup = oldEntity as IUserGroupDocument;
            if (newUserGroup != null && oldUserGroup != null && !oldUserGroup.Removable && newUserGroup.Removable)
            {
                throw new ModelException(requestUrl.ToString(), string.Format("Removable flag cannot be changed once set to false."));
            }
        }

        private XmlEntity CreateXmlEntity(RestUri url, string content, DateTime created)
        {
            return new XmlEntity(entityKeyFactory.FromUrl(url), content, created, created, (Uri)url);
        }

        /// <summary>
        /// Throws a ConstraintException whose message names the violated constraint and the URL.
        /// </summary>
        private void ThrowExceptionIfConstraintIsViolated(RestUri url, IDocument newEntity, IXmlEntityRepository repository)
        {
           IDocumentConstraint violatedConstraint = IsConstraintViolated(url, repository, newEntity);
            if (violatedConstraint != null)
            {
                throw new ConstraintException(string.Format("Constraint violation: {0} for {1}", violatedConstraint, url));
            }
        }

        /// <summary>
        /// Runs only when the data model declares associations for the collection. It gathers the
        /// deleted entity and every stored entity whose URL starts with its URL, finds associations
        /// related to any of their ids, and adds one delete event per association, using a link
        /// built from that association.
        /// </summary>
        private void TriggerAssociationEventsForEntitiesToBeDeleted(RestUri deletedEntityUrl, ICollection collection, ICollector<ResourceChangedEventArgs> eventCollection)
        {
            IDataModel dataModel = DataModelService.Get(deletedEntityUrl);
            if (dataModel.HasAssociations(collection))
            {
                IQueryBuilder<EntityColumnProvider> queryBuilder = queryBuilderCreator();
                IQuery query = queryBuilder.Where(cp => cp.Url).StartsWith(deletedEntityUrl).Build();
                IEnumerable<XmlEntity> associatedEntities = dataContext.CreateQueryableDocumentRepository().Get(query);
                
                var associationRepository = dataContext.FindAssociationRepository();
                IEnumerable<IAssociation> associations = associationRepository.FindByRelatedIds(associatedEntities.Select(e => e.Id));
                foreach (IAssociation association in associations)
                {
                    eventCollection.AddItem(new AssociationChangedEventArgsBuilder().WithChangedTime(DateTime.Now)
                                .WithAction(linkFactory.Create(association), ChangeAction.Delete).Build());
                }
            }
        }

        /// <summary>
        /// Returns null when the collection Uid has no registered constraint.
        /// </summary>
        private IDocumentConstraint GetConstraints(ICollection collection)
        {
            if (constraintDictionary.ContainsKey(collection.Uid))
            {
                return constraintDictionary[collection.Uid];
            }
            return null;
        }

        /// <summary>
        /// Returns false when the collection has no constraint. Otherwise the constraint's Resolve
        /// receives every stored document, parsed, plus the new one, and its result tells Insert
        /// whether to serialize again.
        /// </summary>
        private bool ResolveConstraints(IDocument document, IXmlEntityRepository repository, ICollection collection)
        {
            IDocumentConstraint constraint = GetConstraints(collection);
            return constraint != null && constraint.Resolve(repository.Select(entity => documentParser.Parse(entity.Content)), document);
        }

        /// <summary>
        /// Returns the constraint object itself when the document violates it, so the caller can
        /// name it in the error, and null otherwise. Resolving the collection here throws
        /// OperationNotAllowedException for a URL outside an entity or file collection.
        /// </summary>
        private IDocumentConstraint IsConstraintViolated(RestUri url, IXmlEntityRepository repository, IDocument document)
        {
            ICollection collection = CheckAndGetCollection(url);
            IDocumentConstraint constraint = GetConstraints(collection);
            if (constraint != null)
            {
                bool isViolated = constraint.IsViolated(repository.Select(entity => documentParser.Parse(entity.Content)), document);
                if (isViolated)
                {
                    return constraint;
                }
            }
            return null;
        }

        private void SetDocumentProperties(IDocument xmlDocument, DateTime created, DateTime lastModified)
        {
            xmlDocument.Created = created;
            xmlDocument.LastModified = lastModified;
            // A null author leaves the parsed document's own author untouched.
            if (author != null)
            {
                xmlDocument.Author = author;
            }
        }

        /// <summary>
        /// Returns null without reading the entity when the ancestor check fails. The check opens
        /// its own repository while this one is still open.
        /// </summary>
        private XmlEntity GetEntityById(RestUri relativeUrl, EntityKey entityId)
        {
            using (IXmlEntityRepository repository = dataContext.FindXmlRepository(relativeUrl.ToString()))
            {
                if (!ValidateAncestorRelationship(relativeUrl))
                {
                    return null;
                }
                return repository.GetById(entityId);
            }
        }

        private IEntity GetUndoStackEntity(EntityKey entityId)
        {
            return dataContext.UndoRepository().GetById(entityId);
        }

        /// <summary>
        /// Keeps undo log entries whose ParentId equals the key of the URL's parent entity. Each
        /// log is cast to UndoLogEntry to read ParentId.
        /// </summary>
        private IEnumerable<IEntity> GetUndoStackCollection(RestUri url)
        {
            EntityKey parentEntityId = entityKeyFactory.FromUrl(url.ParentEntityUrl);
            return dataContext.UndoRepository().Logs.OfType<IEntity>().Where(log => ((UndoLogEntry)log).ParentId.Equals(parentEntityId));
        }

        /// <summary>
        /// Recursive check. It reads the parent id stored for this entity, and with none the entity
        /// is top level, so the chain is valid. Otherwise the URL two resource levels up must yield
        /// a key equal to that parent id. The check then repeats from there until it reaches an
        /// entity with no stored parent, and any mismatch returns false.
        /// </summary>
        private bool ValidateAncestorRelationship(RestUri restUri)
        {
            string parentId;
            using (IXmlEntityRepository repository = dataContext.FindXmlRepository(restUri.ToString()))
            {
                parentId = repository.GetParentId(entityKeyFactory.FromUrl(restUri));
            }
            if (string.IsNullOrEmpty(parentId))
            {
                return true;
            }

            RestUri grandParentUrl = restUri.ParentResourceUrl.ParentResourceUrl;
            
            if (entityKeyFactory.FromUrl(grandParentUrl).Value != parentId)
            {
                return false;
            }

            return ValidateAncestorRelationship(grandParentUrl);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Autofac.Features.Metadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using ISmartIndex = Selsatia.Sollemex.Universal.Interfaces.ISmartIndex;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Reads through the object cache and collects every change in a batch queue, which
    /// SaveChanges sends to the service as one batch feed. The answer of the service is handed to
    /// the cache, so the cache stays in step with what was saved. The actions registered for an
    /// operation type run for each model of that operation.
    /// </summary>
    public class Repository : IRepository
    {
        private const string BatchOperationUri = UriConstants.Operations + "/batch";

        private const string MoveOperationUri = UriConstants.Operations + "/move";

        private readonly Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>> additionalActions;
        private readonly Action<IRepository> onSaved;
        private readonly IObjectCache objectCache;
        private readonly ICurrentSelectedServiceProvider serviceProvider;
        private readonly IBatchFactory batchFactory;
        private readonly IDataModelHierarchy dataModelHierarchy;
        private readonly IAssociationLinkBatchItemFactory associationLinkBatchItemFactory;
        private readonly IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> parsers;
        private readonly IDataModel dataModel;
        private readonly BatchItemQueue changes = new BatchItemQueue();

        public Repository(Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>> additionalActions,
                          Action<IRepository> onSaved,
                          IObjectCache objectCache,
                          ICurrentSelectedServiceProvider serviceProvider,
                          IBatchFactory batchFactory,
                          IDataModelHierarchy dataModelHierarchy,
                          IAssociationLinkBatchItemFactory associationLinkBatchItemFactory,
                          IEnumerable<Meta<Lazy<IEntityParser>, ParserMetaData>> parsers,
                          IDataModel dataModel)
        {
            this.additionalActions = additionalActions;
            this.onSaved = onSaved;
            this.objectCache = objectCache;
            this.serviceProvider = serviceProvider;
            this.batchFactory = batchFactory;
            this.dataModelHierarchy = dataModelHierarchy;
            this.associationLinkBatchItemFactory = associationLinkBatchItemFactory;
            this.parsers = parsers;
            this.dataModel = dataModel;
        }

        public bool IsReadOnly => this.objectCache.IsReadOnly;

        public void Dispose()
        {
            this.changes.Clear();
        }

        public void Create<T>(T model) where T : class, IServiceObject
        {
            this.Enqueue(model, OperationType.CreateEntity);
        }

        public void CreateAndSave<T>(T model) where T : class, IServiceObject
        {
            this.Create(model);
            this.SaveChanges(true);
        }

        public void CreateAssociation<T>(T model, RestUri associationCollectionUri, bool removable = true, ISmartIndex predecessor = null, ISmartIndex sucessor = null) where T : IServiceObject
        {
            this.CreateAssociation(model, associationCollectionUri.OriginalString, removable, SmartIndex.CreateNewIndex(predecessor?.Value, sucessor?.Value));
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, ISmartIndex predecessor = null, ISmartIndex sucessor = null)
        {
            this.CreateAssociation(model, associatedModel, qualifiedName, SmartIndex.CreateNewIndex(predecessor?.Value, sucessor?.Value));
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, string sortIndexAssociatedModel)
        {
            this.CreateAssociation(associatedModel, this.GetAssociationCollectionUri(model.Id, qualifiedName), true, sortIndexAssociatedModel);
        }

        public void CreateAssociation(IAssociationLink associationLink)
        {
            this.changes.Enqueue(new AssociationLinkBatchItem(associationLink, associationLink.Id.UriString));
        }

        public void CreateAssociationFromIds(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex = null)
        {
            this.changes.Enqueue(this.associationLinkBatchItemFactory.CreateUpdate(moveMe, targetId, associationName, newSmartIndex));
        }

        public void CopyAssociation(IServiceObject newInstance, IServiceObject target, IAssociationModel existingAssociationModel, QualifiedName? associationName = default)
        {
            var name = associationName ?? (QualifiedName)System.ComponentModel.TypeDescriptor.GetConverter(typeof(QualifiedName)).ConvertFrom(existingAssociationModel.AssociationId.GetQualifiedNameOfParentCollection());
            this.CreateAssociation(target, newInstance, name, existingAssociationModel.SmartIndex);
        }

        public void Delete<T>(T model) where T : IServiceObject
        {
            this.Enqueue(model, OperationType.DeleteEntity);
        }

        public void DeleteAndSave<T>(T model) where T : IServiceObject
        {
            this.Delete(model);
            this.SaveChanges(true);
        }

        public void DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName) where T : class, IServiceObject
        {
            foreach (var link in this.objectCache.GetMatchingAssociationLinks(serviceObject.Id, qualifiedName).Where(link => associatedObject.Id.Equals(link.GetOtherAssociationId(serviceObject.Id))).ToList())
            {
                this.DeleteAssociation(link.Id);
            }

            this.RunActions(OperationType.DeleteAssociation, associatedObject);
        }

        public void DeleteAssociation(IIdObject associationId)
        {
            this.changes.Enqueue(new BatchItem { OperationType = OperationType.DeleteAssociation, BatchUri = associationId.UriString });
        }

        public void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName)
        {
            foreach (var link in this.objectCache.GetMatchingAssociationLinks(serviceObject.Id, qualifiedName).ToList())
            {
                this.DeleteAssociation(link.Id);
            }
        }

        public void Update<T>(T model) where T : IServiceObject
        {
            this.Enqueue(model, OperationType.UpdateEntity);
        }

        public void UpdateAndSave<T>(T model) where T : IServiceObject
        {
            this.Update(model);
            this.SaveChanges(true);
        }

        /// <summary>
        /// False when the cache knows no link under this id.
        /// </summary>
        public bool UpdateAssociationLink(IIdObject associationId, IIdObject sourceId, string sortIndex)
        {
            var link = this.objectCache.GetBidirectionalAssociationLink(associationId);
            if (link == null)
            {
                return false;
            }

            link.UpdateSortIndex(sourceId, sortIndex);
            this.changes.Enqueue(new AssociationLinkBatchItem(link, associationId.UriString));
            return true;
        }

        public void MoveAndSave(IIdObject movingServiceObjectId, string dropTargetSmartIndex, string targetCollection)
        {
            var uri = string.Format("{0}?sourceurl={1}&targeturl={2}&sortindex={3}", MoveOperationUri, HttpUtility.UrlEncode(movingServiceObjectId.UriString), HttpUtility.UrlEncode(targetCollection), HttpUtility.UrlEncode(dropTargetSmartIndex));
            this.objectCache.ExecuteServiceRequest(this.serviceProvider.Create(uri));
        }

        public void SaveChanges(string historyKey, params LocalizationElement[] localizationElements)
        {
            this.SaveChanges(historyKey, true, localizationElements);
        }

        public void SaveChanges(bool undoable, params LocalizationElement[] localizationElements)
        {
            this.SaveChanges(string.Empty, undoable, localizationElements);
        }

        /// <summary>
        /// Sends the queued changes as one batch; with nothing queued the service is not called.
        /// </summary>
        public void SaveChanges(string historyKey, bool undoable, params LocalizationElement[] localizationElements)
        {
            if (this.changes.Count == 0)
            {
                return;
            }

            var feed = this.batchFactory.CreateFeed(historyKey, undoable, this.changes, localizationElements);
            this.changes.Clear();

            // The service resolves each batch url against its own address, so relative ids are
            // sent as absolute urls below the current service.
            foreach (var url in feed.Descendants(XmlNamespace.Configuration + "batch").Attributes("url").Where(url => !url.Value.StartsWith("http")))
            {
                url.Value = this.serviceProvider.BaseUri.ToString().TrimEnd('/') + "/" + url.Value.TrimStart('/');
            }

            this.objectCache.ExecuteServiceRequest(this.serviceProvider.Create(BatchOperationUri, feed));
            this.onSaved?.Invoke(this);
        }

        /// <summary>
        /// Saves the new project with the entities queued for it; the creation is not undoable.
        /// </summary>
        public void CreateProject()
        {
            this.SaveChanges(false);
        }

        public bool HasChange(Func<IBatchItem, bool> predicate)
        {
            return this.changes.Any(predicate);
        }

        public T GetById<T>(IIdObject id) where T : class
        {
            return this.objectCache.GetModel<T>(id);
        }

        public T GetCachedModelById<T>(string id) where T : class
        {
            return this.objectCache.GetCachedModel(id) as T;
        }

        public IObservableCollection<T> GetCollection<T>(string uri) where T : class
        {
            var source = this.objectCache.GetModelCollection(uri);
            var collection = new ModelCollection<T>();
            if (source != null)
            {
                collection.SynchronizeWith(source);
            }

            return collection;
        }

        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class
        {
            return this.GetChildCollection<T>(serviceObject.Id, qualifiedName);
        }

        public IObservableCollection<T> GetChildCollection<T>(IIdObject idObject, QualifiedName qualifiedName) where T : class
        {
            var uri = this.dataModelHierarchy.GetCollectionUri(idObject, qualifiedName) ?? IdObject.GetChildCollectionUri(idObject.UriString, qualifiedName);
            return this.GetCollection<T>(uri);
        }

        /// <summary>
        /// The child collection of the parent whose entity type, in the data model, is the category
        /// of a parser registered for a model of T; empty when there is none.
        /// </summary>
        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject) where T : class
        {
            var entityTypes = this.parsers.Where(parser => parser.Metadata.Model != null && typeof(T).IsAssignableFrom(parser.Metadata.Model))
                .Select(parser => TypeDescriptor.GetConverter(typeof(EntityType)).ConvertToInvariantString(parser.Metadata.Category)).ToList();
            var collection = this.GetDataModelChildCollections(serviceObject.Id)
                .FirstOrDefault(child => entityTypes.Contains((string)child.Attribute(DataModelConstants.EntityTypeAttributeName), StringComparer.OrdinalIgnoreCase));
            return collection == null
                ? new ModelCollection<T>()
                : this.GetCollection<T>(IdObject.GetChildCollectionUri(serviceObject.Id.UriString, (string)collection.Attribute(DataModelConstants.UriPartAttributeName)));
        }

        public IEnumerable<T> GetChildren<T>(IServiceObject parent, QualifiedName qualifiedName) where T : class
        {
            return this.GetChildCollection<T>(parent, qualifiedName);
        }

        public IEnumerable<IServiceObject> GetChildCollectionsRecursive(IIdObject id)
        {
            return this.objectCache.CacheChildren(id);
        }

        /// <summary>
        /// Every entity below the parent, loaded from the service in one read.
        /// </summary>
        public IEnumerable<IServiceObject> GetTypedElementsRecursive(IServiceObject parent)
        {
            return this.objectCache.CacheChildren(parent.Id).Where(child => child.Id.HasParent(parent.Id)).ToList();
        }

        public IObservableCollection<T> GetAssociatedEntities<T>(IServiceObject model, QualifiedName associationName) where T : class, IServiceObject
        {
            return this.objectCache.GetAssociationCollection<T>(model, associationName);
        }

        public Stream GetFileStream(string fileUri)
        {
            return this.serviceProvider.ReadAsStream(fileUri);
        }

        public T GetParent<T>(IServiceObject model) where T : class
        {
            return this.GetParent<T>(model, int.MaxValue);
        }

        /// <summary>
        /// The nearest ancestor of type TParent within maxParentLevel levels, or null.
        /// </summary>
        public TParent GetParent<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class
        {
            return this.GetParents(entity).Take(maxParentLevel).OfType<TParent>().FirstOrDefault();
        }

        /// <summary>
        /// The ancestors of the child, nearest first.
        /// </summary>
        public IEnumerable<IServiceObject> GetParents(IServiceObject child)
        {
            var parentId = child?.Id.GetParentIdObject();
            while (parentId != null)
            {
                var parent = this.objectCache.GetModel(parentId);
                if (parent == null)
                {
                    yield break;
                }

                yield return parent;
                parentId = parentId.GetParentIdObject();
            }
        }

        public IEnumerable<IServiceObject> GetAllServiceObjects()
        {
            return this.objectCache.GetAllServiceObjects();
        }

        /// <summary>
        /// The entity collections that the data model puts below the entity of the id, found by
        /// following the collection names of its uri.
        /// </summary>
        private IEnumerable<XElement> GetDataModelChildCollections(IIdObject id)
        {
            var element = this.dataModel.CurrentDataModelXml;
            foreach (var collectionName in id.UriString.Split('/').Where(segment => segment.Length > 0 && !segment.StartsWith("$")))
            {
                element = element?.Elements(XmlNamespace.Configuration + "EntityCollection")
                    .FirstOrDefault(child => string.Equals((string)child.Attribute(DataModelConstants.UriPartAttributeName), collectionName, StringComparison.OrdinalIgnoreCase));
            }

            return element?.Elements(XmlNamespace.Configuration + "EntityCollection") ?? Enumerable.Empty<XElement>();
        }

        private void CreateAssociation(IServiceObject associatedModel, string associationCollectionUri, bool removable, string sortIndex)
        {
            // The batch addresses the association itself, under a key of its own: the service keys each association by it, so
            // two associations of one entity (the rights two user groups share) need two keys.
            var batchUri = IdObject.CreateUriForCollectionEntry(associationCollectionUri, Guid.NewGuid().ToString());
            this.changes.Enqueue(new AssociationBatchItem(removable) { Model = associatedModel, BatchUri = batchUri, SortIndex = sortIndex });
            this.RunActions(removable ? OperationType.CreateAssociation : OperationType.CreateFixedAssociation, associatedModel);
        }

        private string GetAssociationCollectionUri(IIdObject modelId, QualifiedName qualifiedName)
        {
            return this.dataModelHierarchy.GetAssociation(modelId, qualifiedName)?.Id.UriString ?? IdObject.GetChildCollectionUri(modelId.UriString, qualifiedName);
        }

        private void Enqueue(IServiceObject model, OperationType operationType)
        {
            this.changes.Enqueue(new BatchItem { Model = model, OperationType = operationType, BatchUri = model.Id.UriString });
            this.RunActions(operationType, model);
        }

        private void RunActions(OperationType operationType, IServiceObject model)
        {
            if (this.additionalActions != null && this.additionalActions.TryGetValue(operationType, out var actions))
            {
                foreach (var action in actions.Where(action => action.Item1(model)).ToList())
                {
                    action.Item2(model, this);
                }
            }
        }
    }
}

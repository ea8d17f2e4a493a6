/*
 * Wraps an existing repository so that creates, deletes, updates and association changes are
 * recorded as deferred actions instead of being sent at once, while reads already see the newly
 * created items. Each write builds an operation key and hands it, with a closure over the wrapped
 * repository call, to a RepositoryOperations buffer that keeps at most one pending action per key.
 * Read methods merge buffered created entities with what the wrapped repository returns and hand
 * back snapshot collections that cannot be observed. SaveChanges first replays every buffered
 * action against the wrapped repository and only then asks it to save. Dispose either disposes the
 * wrapped repository or replays the buffer into it, as chosen at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Decorator over an IRepository that defers writes until SaveChanges or Dispose and exposes
    /// created-but-unsaved entities through NewItems and the read methods.
    /// </summary>
    public class RepositoryWithCurrentCreatedItemsDecorator : IRepositoryWithNewItems
    {
        public RepositoryWithCurrentCreatedItemsDecorator(IRepository originRepository, IRestDataModel restDataModel,
                                                          bool disposeOriginRepository = true)
        {
            repository = originRepository;
            // The buffer gets this decorator, not the origin repository, so its association
            // lookups resolve buffered items before stored ones.
            listOfBufferedOperations = new RepositoryOperations(restDataModel, this);
            // With disposeOriginRepository true the wrapped repository is disposed and pending
            // actions are dropped by the Clear in Dispose; with false the pending actions are
            // replayed into the still-living repository, without saving, before it is let go.
            performOnDispose = disposeOriginRepository ? new Action(() => repository.Dispose()) : new Action(() => listOfBufferedOperations.StripDownOperationsToRepository());
        }


        /// <summary>
        /// Only entities with a pending create are listed; updated or deleted entities are not.
        /// </summary>
        public IEnumerable<IServiceObject> NewItems => listOfBufferedOperations;

        public bool IsReadOnly => repository.IsReadOnly;

        public void Dispose()
        {
            // Must run before the field is nulled: both lambdas read the repository field when
            // invoked, so nulling it first would make them fail.
            performOnDispose.Invoke();
            repository = null;
            listOfBufferedOperations.Clear();
        }


        public void Create<T>(T model) where T : class, IServiceObject
        {
            // A second create, or a create while an update or delete is pending for an equal
            // entity, collides on the key and ends in an OperationException.
            listOfBufferedOperations.CreateAddOperation(model, () => repository.Create(model));
        }

        public void CreateAndSave<T>(T model) where T : class, IServiceObject
        {
            Create(model);
            // Only the create is buffered; nothing reaches the wrapped repository until
            // SaveChanges or Dispose replays it.
            Log.Warn($"Trying to save {model}, but saving is skipped here for later invocation.");
        }

        public void CreateAssociation<T>(T model, RestUri associationCollectionUri, bool removable = true, ISmartIndex predecessor = null,
                                         ISmartIndex successor = null) where T : IServiceObject
        {
            throw new NotSupportedException($"The repo with new items can not create associations based on the given parameter {associationCollectionUri}. Use other overloads instead!");
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName,
                                      ISmartIndex predecessor = null, ISmartIndex successor = null)
        {
            listOfBufferedOperations.CreateAddAssociationOperation(model, associatedModel, qualifiedName, () => repository.CreateAssociation(model, associatedModel, qualifiedName, predecessor, successor));
        }

        public void CreateAssociation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName,
                                      string sortIndexAssociatedModel)
        {
            listOfBufferedOperations.CreateAddAssociationOperation(model, associatedModel, qualifiedName, () => repository.CreateAssociation(model, associatedModel, qualifiedName, sortIndexAssociatedModel));
        }

        public void CreateAssociation(IAssociationLink associationLink)
        {
            // The association name comes from the link's parent collection, and both members are
            // resolved through GetById so buffered entities are found as well as stored ones; the
            // resolved pair forms the operation key.
            QualifiedName qualifiedName = (QualifiedName)new QualifiedNameConverter().ConvertFrom(associationLink.Id.GetQualifiedNameOfParentCollection());
            IServiceObject obj0 = GetById<IServiceObject>(associationLink.AssociationMembers[0].IdObject);
            IServiceObject obj1 = GetById<IServiceObject>(associationLink.AssociationMembers[1].IdObject);

            listOfBufferedOperations.CreateAddAssociationOperation(obj0, obj1, qualifiedName, () => repository.CreateAssociation(associationLink));
        }

        public void Delete<T>(T model) where T : IServiceObject
        {
            // Cancels a pending create of the same entity instead of recording a delete, as
            // described in CreateDeleteOperation.
            listOfBufferedOperations.CreateDeleteOperation(model, () => repository.Delete(model));
        }

        public void DeleteAndSave<T>(T model) where T : IServiceObject
        {
            Delete(model);
            Log.Warn($"Trying to delete and save {model}, but saving is skipped here for later invocation.");
        }

        public T GetById<T>(IIdObject id) where T : class
        {
            // Buffered created entities win; an entity with a matching id that is not of type T is
            // filtered out and the lookup falls through to the wrapped repository.
            T result = NewItemsWhere<T>(i => i.Id.Equals(id)).FirstOrDefault();

            if (result == null)
            {
                result = repository.GetById<T>(id);
            }

            return result;
        }

        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class
        {
            return GetChildCollection<T>(serviceObject.Id, qualifiedName);
        }

        public IObservableCollection<T> GetChildCollection<T>(IIdObject serviceObject, QualifiedName qualifiedName) where T : class
        {
            // New children are matched at any depth below the parent and regardless of
            // qualifiedName; they come first, the stored children are appended after them.
            IList<T> newServiceObjects = NewItemsWhere<T>(i => IsChildOf(i.Id, serviceObject)).ToList();
            
            var objects = repository.GetChildCollection<T>(serviceObject, qualifiedName);

            if (objects != null)
            {
                objects.Foreach((newServiceObjects.Add));
                // The copy is returned: the stored collection, which follows the cache, is let go.
                (objects as IDisposable)?.Dispose();
            }
            
            // The snapshot throws on any CollectionChanged subscription, so callers cannot rely on
            // it tracking later changes.
            return new NonSynchedCollection<T>(newServiceObjects);
        }

        /// <summary>
        /// Like the form with a qualified name: new children of type T first, then the stored ones.
        /// </summary>
        public IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject) where T : class
        {
            IList<T> newServiceObjects = NewItemsWhere<T>(i => IsChildOf(i.Id, serviceObject.Id)).ToList();
            var objects = repository.GetChildCollection<T>(serviceObject);
            // Null from the wrapped repository leaves only the new children.
            objects?.Foreach(newServiceObjects.Add);
            (objects as IDisposable)?.Dispose();
            return new NonSynchedCollection<T>(newServiceObjects);
        }

        public IObservableCollection<T> GetCollection<T>(string uri) where T : class
        {
            // Stored items come first; buffered items follow when their URI contains the requested
            // string anywhere, so deeper descendants whose URI starts with it match too.
            var objects = repository.GetCollection<T>(uri);
            NonSynchedCollection<T> collection = new NonSynchedCollection<T>(objects);
            (objects as IDisposable)?.Dispose();

            collection.Add(NewItemsWhere<T>(i => i.Id.UriString.Contains(uri)));

            return collection;
        }

        public void SaveChanges(string historyKey, params LocalizationElement[] localizationElements)
        {
            // Replay must precede the save; otherwise the buffered changes would not be part of
            // what the repository saves, and they are cleared from the buffer afterwards.
            listOfBufferedOperations.StripDownOperationsToRepository();
            repository.SaveChanges(historyKey, localizationElements);
        }

        public void SaveChanges(string historyKey, bool undoable, params LocalizationElement[] localizationElements)
        {
            // Same replay-then-save order as the other overloads.
            listOfBufferedOperations.StripDownOperationsToRepository();
            repository.SaveChanges(historyKey, undoable, localizationElements);
        }

        public void SaveChanges(bool undoable, params LocalizationElement[] localizationElements)
        {
            // Same replay-then-save order as the other overloads.
            listOfBufferedOperations.StripDownOperationsToRepository();
            repository.SaveChanges(undoable, localizationElements);
        }

        public void Update<T>(T model) where T : IServiceObject
        {
            // Added only when nothing is pending for the entity: after a pending create or delete
            // the update is ignored, and for repeated updates the first action, with the instance
            // it captured, is kept.
            listOfBufferedOperations.CreateUpdateOperation(model, () => repository.Update(model));
        }

        public void UpdateAndSave<T>(T model) where T : IServiceObject
        {
            // Only buffers the update; the warning precedes it, unlike the other save variants,
            // with no effect on the result.
            Log.Warn($"Trying to update and save {model}, but saving is skipped here for later invocation.");
            Update(model);
        }

        public void DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName)
            where T : class, IServiceObject
        {
            // A second call for the same source, target and name, or one matching a pending added
            // association, removes the pending entry instead of adding one.
            listOfBufferedOperations.CreateDeleteAssociationOperation(serviceObject, associatedObject, qualifiedName, () => repository.DeleteAssociation(serviceObject, associatedObject, qualifiedName));
        }

        public Stream GetFileStream(string fileUri)
        {
            IEnumerable<IFileModel> subList = listOfBufferedOperations.OfType<IFileModel>();

            if (subList != null)
            {
                // Only buffered created file models are searched, by exact URI; a match is served
                // from its in-memory Data without touching the wrapped repository.
                IFileModel model = subList.FirstOrDefault(serviceObject => serviceObject.Id.UriString.Equals(fileUri));

                if (model != null)
                {
                    return new MemoryStream(model.Data);
                }
            }

            return repository.GetFileStream(fileUri);
        }

        public void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName)
        {
            throw new NotSupportedException();
        }


        public T GetParent<T>(IServiceObject model) where T : class
        {
            // -1 never reaches the zero stop in GetParentFromNewItem by decrementing, so the climb
            // is unlimited.
            return GetParent<T>(model, -1);
        }

        public TParent GetParent<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class
        {
            // The climb uses GetById, so buffered and stored ancestors are both checked here; the
            // wrapped repository's own GetParent is the fallback at each level.
            TParent result = GetParentFromNewItem<TParent>(entity, maxParentLevel);

            if (result == null)
            {
                result = repository.GetParent<TParent>(entity, maxParentLevel);
            }

            return result;
        }

        public IEnumerable<IServiceObject> GetChildCollectionsRecursive(IIdObject id)
        {
            NonSynchedCollection<IServiceObject> collection =
                    new NonSynchedCollection<IServiceObject>(repository.GetChildCollectionsRecursive(id));

            // Buffered items whose URI contains the id's URI are appended after the stored ones,
            // including descendants at any depth.
            collection.Add(NewItemsWhere<IServiceObject>(i => i.Id.UriString.Contains(id.UriString)));

            return collection;
        }

        public IEnumerable<IServiceObject> GetTypedElementsRecursive(IServiceObject parent)
        {
            // Materialized once so the null check and the concatenation read the same sequence;
            // null from the repository means only buffered descendants are returned.
            IEnumerable<IServiceObject> collection = repository.GetTypedElementsRecursive(parent)?.ToList();
            if (!EndOfRestDataModel(collection))
            {
                IEnumerable<IServiceObject> localCreations = NewItemsWhere<IServiceObject>(so => IsChildOf(so.Id, parent.Id));
                return collection.Concat(localCreations);
            }

            return NewItemsWhere<IServiceObject>(so => IsChildOf(so.Id, parent.Id));
        }

        /// <summary>
        /// Intentionally does nothing.
        /// </summary>
        public void CreateProject()
        {
        }

        public bool HasChange(Func<IBatchItem, bool> predicate)
        {
            // Only the wrapped repository is asked; the buffered operations are not consulted.
            return repository.HasChange(predicate);
        }

        public IEnumerable<T> GetChildren<T>(IServiceObject parent, QualifiedName qualifiedName) where T : class
        {
            IEnumerable<T> modelCollection = repository.GetChildren<T>(parent, qualifiedName);
            if (!EndOfRestDataModel(modelCollection))
            {
                // Unlike GetChildCollection, only direct children count here: the entity's
                // immediate parent id must equal the parent's id; qualifiedName is not applied to
                // buffered items.
                IEnumerable<T> newCreations = NewItemsWhere<IServiceObject>(ni => parent.Id.Equals(ni.Id.GetParentIdObject())).OfType<T>();

                return modelCollection.Concat(newCreations);
            }
            else
            {
                // Null from the repository yields only the buffered direct children.
                return NewItemsWhere<IServiceObject>(ni => parent.Id.Equals(ni.Id.GetParentIdObject())).OfType<T>();
            }
        }

        public T GetCachedModelById<T>(string id) where T : class
        {
            // Matches buffered created items by exact URI string before falling back to the
            // wrapped repository's cache.
            T result = NewItemsWhere<T>(i => i.Id.UriString.Equals(id)).FirstOrDefault();
            if (result == null)
            {
                result = repository.GetCachedModelById<T>(id);
            }

            return result;
        }

        public IObservableCollection<T> GetAssociatedEntities<T>(IServiceObject model, QualifiedName associationName) where T : class, IServiceObject
        {
            // Pending added associations come first, then the stored associated entities; the
            // result is an unobservable snapshot.
            return new NonSynchedCollection<T>(CollectNewAssociations<T>(model, associationName)
                                               .Concat(repository.GetAssociatedEntities<T>(model, associationName)));
        }

        public bool UpdateAssociationLink(IIdObject associationId, IIdObject sourceId, string newIndex)
        {
            throw new NotSupportedException("The repo with new items can not update associations");
        }

        public void DeleteAssociation(IIdObject associationId)
        {
            // Not buffered: the delete goes straight to the wrapped repository.
            repository.DeleteAssociation(associationId);
        }

        public void CreateAssociationFromIds(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex = null)
        {
            throw new NotSupportedException();
        }

        public void MoveAndSave(IIdObject movingServiceObjectId, string dropTargetSmartIndex, string targetCollection)
        {
            throw new NotSupportedException("The repo with new items can not move entities to other entities.");
        }

        public void CopyAssociation(IServiceObject newInstance, IServiceObject target,
                                    IAssociationModel existingAssociationModel, QualifiedName? associationName = null)
        {
            // The name builds the operation key and is passed on to the deferred copy call.
            if (!associationName.HasValue)
            {
                throw new ArgumentException("The value can not be null", nameof(associationName));
            }

            listOfBufferedOperations.CreateAddAssociationOperation(newInstance, target, associationName.Value, () => repository.CopyAssociation(newInstance, target, existingAssociationModel, associationName));
        }

        public IEnumerable<IServiceObject> GetAllServiceObjects()
        {
            // Buffered created entities first, then everything the wrapped repository returns.
            return listOfBufferedOperations.Concat(repository.GetAllServiceObjects());
        }

        public IEnumerable<IServiceObject> GetParents(IServiceObject child)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// A null collection from the wrapped repository is the signal that it has nothing to
        /// contribute, and callers then return only buffered items.
        /// </summary>
        private static bool EndOfRestDataModel(IEnumerable<object> collection)
        {
            return collection == null;
        }

        /// <summary>
        /// Walks up the parent chain one level per call and is true at any depth. Example: for
        /// a/b/c and parent a, c's parent b is not a, b's parent a is, so true. An id is never its
        /// own child, and the walk ends with false when a parent id is null.
        /// </summary>
        private static bool IsChildOf(IIdObject child, IIdObject parent)
        {
            IIdObject childParent = child.GetParentIdObject();

            if (childParent == null)
            {
                return false;
            }
            
            if (childParent.Equals(parent))
            {
                return true;
            }

            return IsChildOf(childParent, parent);
        }

        /// <summary>
        /// The condition sees each buffered created entity as IServiceObject; the type filter to T
        /// runs after it.
        /// </summary>
        private IEnumerable<T> NewItemsWhere<T>(Func<IServiceObject, bool> condition) where T : class
        {
            return listOfBufferedOperations
                    .Where(condition).OfType<T>();
        }

        private TParent GetParentFromNewItem<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class
        {
            // Zero is the stop level; each recursive GetParent call passes the level decremented
            // by one.
            if (maxParentLevel == 0)
            {
                return null;
            }

            if (entity.HasParent())
            {
                // The parent may be a buffered or a stored entity, since GetById checks both.
                IServiceObject parent = GetById<IServiceObject>(entity.Id.GetParentIdObject());
                if(parent is TParent typedParent)
                {
                    return typedParent;
                }
                
                // Re-enters the public GetParent, so at the next level the wrapped repository is
                // tried too. Example: with level 2 and neither parent nor grandparent of type
                // TParent, the call at level 0 returns null here and asks the repository at that
                // depth, then each outer level falls back to the repository in turn.
                return GetParent<TParent>(parent, --maxParentLevel);
            }

            return null;
        }

        private IEnumerable<T> CollectNewAssociations<T>(IServiceObject model, QualifiedName qualifiedName) where T : class
        {
            return listOfBufferedOperations.CollectNewAssociations<T>(model, qualifiedName);
        }

        #region Attributes

        /// <summary>
        /// Used to flag that the save variants only buffer their changes.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RepositoryWithCurrentCreatedItemsDecorator));
        private readonly RepositoryOperations listOfBufferedOperations;
        /// <summary>
        /// Chosen once in the constructor from disposeOriginRepository.
        /// </summary>
        private readonly Action performOnDispose;
        /// <summary>
        /// Not readonly because Dispose sets it to null.
        /// </summary>
        private IRepository repository;

        #endregion


        #region Nested type: NonSynchedCollection

        /// <summary>
        /// Result type of the merging read methods: a snapshot of stored plus buffered items at
        /// call time.
        /// </summary>
        public class NonSynchedCollection<TModel> : SelsatiaObservableCollection<TModel>
        {
            public NonSynchedCollection(IList<TModel> collection) : base(collection)
            {
            }

            public NonSynchedCollection(IEnumerable<TModel> collection) : base(collection)
            {
            }

            /// <summary>
            /// Adding or removing a handler always throws NotSupportedException, so change tracking
            /// cannot be attached to these snapshots.
            /// </summary>
            public override event NotifyCollectionChangedEventHandler CollectionChanged
            {
                add =>
                        throw new NotSupportedException(
                                "currently you can not observe collections which are created by the RepositoryWithNewItemsDecorator. Implement it in the corresponding methods.");
                remove =>
                        throw new NotSupportedException(
                                "currently you can not observe collections which are created by the RepositoryWithNewItemsDecorator. Implement it in the corresponding methods.");
            }
        }

        #endregion


        #region Nested type: RepositoryOperations
        /// <summary>
        /// Base of the dictionary keys; equality and hash come from the affected entities only, so
        /// keys made by different operation methods for the same entity collide, which is how a
        /// later operation finds an earlier one.
        /// </summary>
        internal abstract class OperationKey : IEquatable<OperationKey>
        {
            /// <summary>
            /// Lazy because CreateHashCode reads fields set in the derived constructors, which have
            /// not run yet when this base constructor executes.
            /// </summary>
            private readonly Lazy<int> hashCode;
            private readonly string operationType;
            
            #region Equal members

            public abstract bool Equals(OperationKey other);
            protected abstract int CreateHashCode();
            #endregion

            #region Construction

            protected OperationKey(System.Reflection.MethodBase type)
            {
                // Only the calling method's name is kept, and it is used only by ToString, not by
                // equality.
                this.operationType = type.Name;
                this.hashCode = new Lazy<int>(CreateHashCode);
            }

            #endregion

            #region Public override methods

            public override int GetHashCode()
            {
                return hashCode.Value;
            }

            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("OperationType: " + this.operationType);
                return builder.ToString();
            }

            #endregion

        }
        /// <summary>
        /// Key for one association, identified by source, target and name; it is
        /// direction-sensitive, so swapping source and target gives a different key.
        /// </summary>
        internal class AssociationOperationKey : OperationKey
        {
            public AssociationOperationKey(IServiceObject sourceEntity, IServiceObject associatedObject, QualifiedName associationName, System.Reflection.MethodBase operationType) 
                : base(operationType)
            {
                this.SourceEntity = sourceEntity;
                this.AssociatedObject = associatedObject;
                this.AssociationName = associationName;
            }

            public IServiceObject SourceEntity { get; }

            public IServiceObject AssociatedObject { get; }

            public QualifiedName AssociationName { get; }

            #region Equal members

            public override bool Equals(OperationKey other)
            {
                AssociationOperationKey otherAssociationOperationKey = other as AssociationOperationKey;
                // A key of another kind makes the cast null, and the comparison then goes against
                // null.
                return this.SourceEntity.Equals(otherAssociationOperationKey?.SourceEntity)
                    && this.AssociatedObject.Equals(otherAssociationOperationKey?.AssociatedObject)
                    && this.AssociationName.Equals(otherAssociationOperationKey?.AssociationName);
            }
            #endregion

            #region Public override methods

            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(base.ToString());
                builder.Append($": {(this.SourceEntity as INamedEntity)?.EntityName} -> {this.AssociationName} -> {(this.AssociatedObject as INamedEntity)?.EntityName}");
                return builder.ToString();
            }
            #endregion

            #region Overriden methods

            protected override int CreateHashCode()
            {
                // Combines the three hashes with the 397 multiplier. Example: hashes 1, 2 and 3
                // give ((1*397)^2)*397^3 = 399*397^3 = 158403^3 = 158400; large values wrap around
                // in the default unchecked context.
                return (((this.SourceEntity.GetHashCode() * 397) ^ this.AssociatedObject.GetHashCode()) * 397) ^ this.AssociationName.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Key for single-entity operations; equal keys share the entity, whatever operation
        /// created them.
        /// </summary>
        internal class EntityOperationKey : OperationKey
        {
            public EntityOperationKey(IServiceObject model, System.Reflection.MethodBase operationType) 
                : base(operationType)
            {
                this.ServiceObject = model;
            }

            public IServiceObject ServiceObject { get; }

            #region Equal members

            public override bool Equals(OperationKey other)
            {
                // CreateEntityOperationKey also passes the cast, so create, update and delete keys
                // for one entity are equal and share a dictionary slot.
                return this.ServiceObject.Equals((other as EntityOperationKey)?.ServiceObject);
            }
            #endregion

            #region Public override methods

            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(base.ToString());
                // An entity that is not an INamedEntity yields just the separator.
                builder.Append(": " + (this.ServiceObject as INamedEntity)?.EntityName);
                return builder.ToString();
            }

            #endregion

            #region Overridern methods

            protected override int CreateHashCode()
            {
                return this.ServiceObject.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Marks a pending create, so the buffer can list created entities and tell a cancelled
        /// create from a replaced update.
        /// </summary>
        internal class CreateEntityOperationKey : EntityOperationKey
        {
            public CreateEntityOperationKey(IServiceObject model, System.Reflection.MethodBase operationType) : base(model, operationType)
            {
            }
        }

        /// <summary>
        /// Marker type so CollectNewAssociations can pick out pending association adds; equality is
        /// inherited, so it equals an AssociationOperationKey for the same association.
        /// </summary>
        internal class CreateAssociationOperationKey : AssociationOperationKey
        {
            public CreateAssociationOperationKey(IServiceObject sourceEntity, IServiceObject associatedObject, QualifiedName associationName, System.Reflection.MethodBase operationType) : base(sourceEntity, associatedObject, associationName, operationType)
            {
            }
        }

        /// <summary>
        /// Ordered-by-key store of pending actions, at most one per key, and also the enumeration
        /// of entities with a pending create.
        /// </summary>
        internal class RepositoryOperations : IEnumerable<IServiceObject>
        {
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RepositoryOperations));
            private readonly IRestDataModel restDataModel;
            /// <summary>
            /// Holds the owning decorator, so GetById calls here see buffered items first.
            /// </summary>
            private readonly IRepository repository;
            private readonly IDictionary<OperationKey, Action> operations = new Dictionary<OperationKey, Action>();

            public RepositoryOperations(IRestDataModel restDataModel, IRepository repository)
            {
                this.restDataModel = restDataModel;
                this.repository = repository;
            }

            public IEnumerator<IServiceObject> GetEnumerator()
            {
                // Only create keys are listed, so an entity whose create was cancelled by a delete
                // disappears from the new items.
                return operations.Keys.OfType<CreateEntityOperationKey>().Select(op => op.ServiceObject).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public void CreateAddOperation<T>(T model, Action action) where T : class, IServiceObject
            {
                var key = new CreateEntityOperationKey(model, System.Reflection.MethodBase.GetCurrentMethod());

                try
                {
                    // Add rather than the indexer so an existing pending operation for an equal
                    // entity is reported instead of silently overwritten.
                    operations.Add(key, action);
                }
                catch (ArgumentException e)
                {
                    string message =
                            $"Adding the operation for {model} failed. ({operations.Keys.FirstOrDefault(k => k.Equals(key))})";
                    Log.Fatal(message, e);
                    throw new OperationException(message, e);
                }
                catch (Exception e)
                {
                    // Any other failure is also wrapped in OperationException, with this key in
                    // the message.
                    string message = $"Adding the operation for {model} failed. ({key})";
                    Log.Fatal(message, e);
                    throw new OperationException(message, e);
                }
            }

            public void Clear()
            {
                // Drops pending actions without running them.
                operations.Clear();
            }

            public void CreateDeleteOperation<T>(T model, Action action) where T : IServiceObject
            {
                var key = new EntityOperationKey(model, System.Reflection.MethodBase.GetCurrentMethod());

                // A delete matching a pending create for the same entity cancels it and records
                // nothing, so create-then-delete before saving never reaches the repository; any
                // other pending operation for the entity is replaced by the delete.
                if (operations.ContainsKey(key))
                {
                    // File models under QualifiedName.Files keep their pending operation on a
                    // second delete and the new delete is ignored.
                    IFileModel file = model as IFileModel;
                    if (file != null)
                    {
                        if (file.Id.IsChildOf(QualifiedName.Files))
                        {
                            Log.Debug("Found another instance of IFileModel named " + file.Id.Id + ".");
                            return;
                        }
                    }

                    // Read before the removal, because only the stored key knows whether it came
                    // from a create.
                    bool pendingCreate = operations.Keys.FirstOrDefault(k => k.Equals(key)) is CreateEntityOperationKey;
                    // Remove plus Add, not an indexer update, so the stored key becomes a plain
                    // entity key and the entity stops being listed as created.
                    operations.Remove(key);
                    if (!pendingCreate)
                    {
                        operations.Add(key, action);
                    }
                }
                else
                {
                    operations.Add(key, action);
                }
            }

            public void CreateUpdateOperation<T>(T model, Action action) where T : IServiceObject
            {
                var key = new EntityOperationKey(model, System.Reflection.MethodBase.GetCurrentMethod());

                // An existing create, update or delete for the entity always wins over a later
                // update.
                if (!operations.ContainsKey(key))
                {
                    operations.Add(key, action);
                }
            }

            public void CreateDeleteAssociationOperation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName, Action action)
                    where T : class, IServiceObject
            {
                var key = new AssociationOperationKey(serviceObject, associatedObject, qualifiedName, System.Reflection.MethodBase.GetCurrentMethod());

                // A pending add or delete for the same triple is removed and nothing is stored, so
                // delete after add cancels both and a repeated delete cancels the first one.
                if (operations.ContainsKey(key))
                {
                    operations.Remove(key);
                }
                else
                {
                    operations.Add(key, action);
                }
            }

            /// <summary>
            /// Replays every buffered action against the wrapped repository. The list is cleared
            /// afterwards, so each action is replayed only once. Replay order is
            /// the dictionary's enumeration order, not guaranteed to be insertion order after
            /// removals.
            /// </summary>
            public void StripDownOperationsToRepository()
            {
                operations.Values.ForEach(op => op.Invoke());
                // Cleared after all actions ran, so a second save does not replay them again.
                operations.Clear();
            }
            
            public void CreateAddAssociationOperation(IServiceObject model, IServiceObject associatedModel, QualifiedName qualifiedName, Action action)
            {
                var key = new CreateAssociationOperationKey(model, 
                                                      associatedModel, 
                                                      qualifiedName, 
                                                      System.Reflection.MethodBase.GetCurrentMethod());
                // The equal pending entry may be an earlier add or a pending delete of the same
                // association; either way the new add replaces it.
                if (operations.ContainsKey(key))
                {
                    Log.Fatal("this exact combination of model, assoc and qualified name is already contained in the list of operation. So what is gonna happen here?");
                    // Removing first ensures the stored key is this create key; the indexer would
                    // keep the old key, and a former delete key would then be missed by
                    // CollectNewAssociations.
                    operations.Remove(key);
                }
                operations.Add(key, action);
            }
            
            /// <summary>
            /// Yields the far end of each pending added association on either side, looked up through the
            /// owning decorator (passed in as repository), so new items resolve before stored ones.
            /// Ends that cannot be found or are not of type T are skipped.
            /// </summary>
            public IEnumerable<T> CollectNewAssociations<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class
            {
                // Only pending adds are scanned; each can match with this object as source or as
                // target.
                foreach (AssociationOperationKey key in operations.Keys.OfType<CreateAssociationOperationKey>())
                {
                    if (key.SourceEntity.Equals(serviceObject))
                    {
                        if (key.AssociationName.Equals(qualifiedName))
                        {
                            T associatedServiceObject = repository.GetById<T>(key.AssociatedObject.Id);

                            if (associatedServiceObject == null)
                            {
                                continue;
                            }

                            yield return associatedServiceObject;
                            // Skipping the target-side check means an association whose source and
                            // target are both this object yields one entity, not two.
                            continue;
                        }
                    }

                    if (key.AssociatedObject.Equals(serviceObject))
                    {
                        if (key.AssociationName.Equals(qualifiedName))
                        {
                            T sourceServiceObject = repository.GetById<T>(key.SourceEntity.Id);

                            if (sourceServiceObject != null)
                            {
                                yield return sourceServiceObject;
                            }
                        }
                    }
                }
             }

            #region nested exception

            /// <summary>
            /// Thrown by CreateAddOperation, wrapping the original failure as its inner exception.
            /// </summary>
            internal class OperationException : Exception
            {
                public OperationException()
                {
                }

                public OperationException(string message) : base(message)
                {
                }

                public OperationException(string message, Exception innerException) : base(message, innerException)
                {
                }

                /// <summary>
                /// Serialization constructor passing the stored state to the Exception base.
                /// </summary>
                protected OperationException(SerializationInfo info, StreamingContext context)
                        : base(info, context)
                {
                }
            }

            #endregion
        }

        
        

        #endregion
    }
}

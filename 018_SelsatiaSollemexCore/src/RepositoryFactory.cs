/*
 * Creates repositories by calling injected delegates, passing each one a shared table of
 * per-operation hooks and a callback that updates the current project's last-changed property. The
 * Register methods append predicate/action pairs to that table, with one list for each of six
 * operation types. The same dictionary instance is handed to every call of the createRepository
 * delegate. The constructor must set up all six lists before any registration, because the
 * Register methods index the table directly. The remaining methods wrap a repository in a
 * pass-through wrapper that drops saves, a project-id-patching decorator or a new-items decorator.
 */
namespace Selsatia.Sollemex.Core
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.Collections.Generic;
    using System.IO;

    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// The provider is resolved only when SaveProjectLastChanged first reads Value, not when
        /// the factory is built.
        /// </summary>
        private readonly Lazy<ICurrentProjectProvider> currentProjectProvider;

        /// <summary>
        /// Receives the hook table and a repository callback; CreateRepository always supplies
        /// SaveProjectLastChanged as that callback.
        /// </summary>
        private readonly Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>,
            Action<IRepository>, IRepository>
            createRepository;

        /// <summary>
        /// Wraps an already created repository together with a project id; only
        /// CreateRepositoryWithProjectIdPatching uses it.
        /// </summary>
        private readonly Func<IRepository, string, IRepositoryWithInstantProjectIdPatching>
            createRepositoryWithInstantProjectIdPatching;

        /// <summary>
        /// Receives the repository to decorate and the disposeOrigin flag unchanged from
        /// CreateRepositoryWithNewItems; it may be null, which that method tolerates.
        /// </summary>
        private readonly Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator;

        /// <summary>
        /// Maps each operation type to its hooks in registration order; the same pair registered
        /// twice gives two entries. Only the six keys added in the constructor exist, so indexing
        /// any other OperationType throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>
            additionalActions;

        public RepositoryFactory(Lazy<ICurrentProjectProvider> currentProjectProvider,
            Func<Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>, Action<IRepository>, IRepository>
                createRepository,
            Func<IRepository, string, IRepositoryWithInstantProjectIdPatching> createRepositoryWithInstantProjectIdPatching,
            Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator)
        {
            additionalActions = new Dictionary<OperationType, List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>>();
            this.createRepository = createRepository;
            this.createRepositoryWithInstantProjectIdPatching = createRepositoryWithInstantProjectIdPatching;
            this.createRepositoryWithNewItemsDecorator = createRepositoryWithNewItemsDecorator;
            this.currentProjectProvider = currentProjectProvider;

            // Every Register method uses the indexer, not TryGetValue, so these six empty lists
            // must exist first; without them the first registration would throw
            // KeyNotFoundException.
            additionalActions.Add(OperationType.CreateEntity, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
            additionalActions.Add(OperationType.CreateAssociation, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
            additionalActions.Add(OperationType.CreateFixedAssociation, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
            additionalActions.Add(OperationType.UpdateEntity, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
            additionalActions.Add(OperationType.DeleteEntity, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
            additionalActions.Add(OperationType.DeleteAssociation, new List<Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>>());
        }

        /// <summary>
        /// Hands over the factory's own table rather than a copy, together with the last-changed
        /// callback.
        /// </summary>
        public IRepository CreateRepository()
        {
            return createRepository(additionalActions, SaveProjectLastChanged);
        }

        /// <summary>
        /// Appends to the CreateEntity list; predicate and action are stored exactly as given.
        /// </summary>
        public void RegisterCreateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.CreateEntity].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        /// <summary>
        /// Turns a typed action into an untyped pair: the predicate is "is T", which is false for
        /// null, and the action casts to T. For example, RegisterCreateAction&lt;Foo&gt;(a) stores
        /// o =&gt; o is Foo and (o, r) =&gt; a((Foo)o, r); running that action on a non-Foo object
        /// throws InvalidCastException.
        /// </summary>
        public void RegisterCreateAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterCreateAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Same pattern as RegisterCreateAction, targeting the CreateAssociation list.
        /// </summary>
        public void RegisterCreateAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.CreateAssociation].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        public void RegisterCreateAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterCreateAssociationAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Same pattern, targeting the CreateFixedAssociation list.
        /// </summary>
        public void RegisterCreateFixedAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.CreateFixedAssociation].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        public void RegisterCreateFixedAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterCreateFixedAssociationAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Same pattern, targeting the DeleteEntity list.
        /// </summary>
        public void RegisterDeleteAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.DeleteEntity].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        public void RegisterDeleteAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterDeleteAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Same pattern, targeting the DeleteAssociation list.
        /// </summary>
        public void RegisterDeleteAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.DeleteAssociation].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        public void RegisterDeleteAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterDeleteAssociationAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Same pattern, targeting the UpdateEntity list; the generic overload below uses the same
        /// "is T" predicate and cast as the other typed overloads.
        /// </summary>
        public void RegisterUpdateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action)
        {
            additionalActions[OperationType.UpdateEntity].Add(new Tuple<Predicate<IServiceObject>, Action<IServiceObject, IRepository>>(predicate, action));
        }

        public void RegisterUpdateAction<T>(Action<T, IRepository> action) where T : IServiceObject
        {
            RegisterUpdateAction(serviceObject => serviceObject is T, (serviceObject, repository) => action((T)serviceObject, repository));
        }

        /// <summary>
        /// Chooses among three results: null gives a fresh hooked repository from the parameterless
        /// overload, an existing PersistenceFreeRepositoryWrapper is returned unchanged, and
        /// anything else is wrapped once. The second case keeps wrappers from nesting, so passing
        /// in a repository that was already wrapped returns that same wrapper.
        /// </summary>
        public IRepository CreateRepository(IRepository repo)
        {
            if (repo == null)
            {
                return CreateRepository();
            }

            if (repo is PersistenceFreeRepositoryWrapper)
            {
                return repo;
            }

            return new PersistenceFreeRepositoryWrapper(repo);
        }

        public IRepository CreateRepositoryWithProjectIdPatching(string projectId)
        {
            // Builds a fresh hooked repository first and then hands it to the patching delegate,
            // so the caller receives the decorator, never the inner repository.
            return createRepositoryWithInstantProjectIdPatching(CreateRepository(), projectId);
        }

        public IRepository CreateRepositoryWithNewItems(IRepository repository, bool disposeOrigin = false)
        {
            // The null-conditional call returns null instead of throwing when no decorator
            // delegate was injected; disposeOrigin defaults to false.
            return createRepositoryWithNewItemsDecorator?.Invoke(repository, disposeOrigin);
        }

        private void SaveProjectLastChanged(IRepository repository)
        {
            // Passed as the callback to every repository from CreateRepository; reading Value here
            // creates the provider on first use.
            currentProjectProvider.Value.UpdateLastChangedProperty(repository);
        }

        /// <summary>
        /// Forwards reads and plain create, update and delete calls to the inner repository but
        /// does not pass saves through. The CreateAndSave, UpdateAndSave and DeleteAndSave methods
        /// call only their non-saving counterparts, and SaveChanges, CreateProject and Dispose do
        /// nothing. The inner repository is never disposed here, so whoever created it must dispose
        /// it.
        /// </summary>
        public class PersistenceFreeRepositoryWrapper : IRepository, IDisposable
        {
            private readonly IRepository repository;

            public PersistenceFreeRepositoryWrapper(IRepository repo)
            {
                // The reference is kept as given; the constructor performs no null check, so a
                // null inner repository fails only when a member is forwarded.
                repository = repo;
            }

            /// <summary>
            /// Reports the inner repository's flag, so the wrapper is read-only exactly when the
            /// inner repository is.
            /// </summary>
            public bool IsReadOnly => repository.IsReadOnly;

            /// <summary>
            /// Intentionally leaves the inner repository alive, so a using block around the wrapper
            /// does not end the inner repository's lifetime.
            /// </summary>
            public void Dispose()
            {
            }

            public void Create<T>(T model) where T : class, IServiceObject
            {
                repository.Create(model);
            }

            public void CreateAndSave<T>(T model) where T : class, IServiceObject
            {
                // Goes through the wrapper's own Create, so the model reaches the inner
                // repository's Create without any save step.
                this.Create(model);
            }

            public void CreateAssociation<T>(T model,
                RestUri associationCollectionUri,
                bool removable = true,
                Universal.Interfaces.ISmartIndex predecessor = null,
                Universal.Interfaces.ISmartIndex sucessor = null)
                where T : IServiceObject
            {
                // All five arguments, including the optional removable flag and neighbour indexes,
                // are forwarded unchanged.
                repository.CreateAssociation(model, associationCollectionUri, removable, predecessor, sucessor);
            }

            public void CreateAssociation(IServiceObject model,
                IServiceObject associatedModel,
                QualifiedName qualifiedName,
                Universal.Interfaces.ISmartIndex predecessor = null,
                Universal.Interfaces.ISmartIndex sucessor = null)
            {
                repository.CreateAssociation(model, associatedModel, qualifiedName, predecessor, sucessor);
            }

            public void CreateAssociation(IServiceObject model,
                IServiceObject associatedModel,
                QualifiedName qualifiedName,
                string sortIndexAssociatedModel)
            {
                repository.CreateAssociation(model, associatedModel, qualifiedName, sortIndexAssociatedModel);
            }

            public void Delete<T>(T model) where T : IServiceObject
            {
                repository.Delete(model);
            }

            public void DeleteAndSave<T>(T model) where T : IServiceObject
            {
                // Calls the wrapper's Delete only; no save follows.
                this.Delete(model);
            }

            /// <summary>
            /// From here on, lookups are forwarded unchanged and their results come straight from
            /// the inner repository.
            /// </summary>
            public T GetById<T>(IIdObject id) where T : class
            {
                return repository.GetById<T>(id);
            }

            public Universal.Collections.IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject, QualifiedName qualifiedName) where T : class
            {
                return repository.GetChildCollection<T>(serviceObject, qualifiedName);
            }

            public Universal.Collections.IObservableCollection<T> GetChildCollection<T>(IServiceObject serviceObject) where T : class
            {
                return repository.GetChildCollection<T>(serviceObject);
            }

            public Universal.Collections.IObservableCollection<T> GetChildCollection<T>(IIdObject idObject, QualifiedName qualifiedName) where T : class
            {
                return repository.GetChildCollection<T>(idObject, qualifiedName);
            }

            public void CreateAssociation(IAssociationLink associationLink)
            {
                repository.CreateAssociation(associationLink);
            }

            public Universal.Collections.IObservableCollection<T> GetCollection<T>(string uri) where T : class
            {
                return repository.GetCollection<T>(uri);
            }

            /// <summary>
            /// All three SaveChanges overloads ignore their history key, undo flag and localization
            /// elements; nothing reaches the inner repository.
            /// </summary>
            public void SaveChanges(string historyKey, params LocalizationElement[] localizationElements)
            {
            }

            public void SaveChanges(string historyKey, bool undoable, params LocalizationElement[] localizationElements)
            {
            }

            public void SaveChanges(bool undoable, params LocalizationElement[] localizationElements)
            {
            }

            public void Update<T>(T model) where T : IServiceObject
            {
                repository.Update(model);
            }

            public void UpdateAndSave<T>(T model) where T : IServiceObject
            {
                // Calls the wrapper's Update only, mirroring CreateAndSave and DeleteAndSave.
                this.Update(model);
            }

            public void DeleteAssociation<T>(IServiceObject serviceObject, T associatedObject, QualifiedName qualifiedName) where T : class, IServiceObject
            {
                repository.DeleteAssociation(serviceObject, associatedObject, qualifiedName);
            }

            public Stream GetFileStream(string fileUri)
            {
                return repository.GetFileStream(fileUri);
            }

            public void DeleteAssociations(IServiceObject serviceObject, QualifiedName qualifiedName)
            {
                repository.DeleteAssociations(serviceObject, qualifiedName);
            }

            public T GetParent<T>(IServiceObject model) where T : class
            {
                return repository.GetParent<T>(model);
            }

            public TParent GetParent<TParent>(IServiceObject entity, int maxParentLevel) where TParent : class
            {
                return repository.GetParent<TParent>(entity, maxParentLevel);
            }

            public IEnumerable<IServiceObject> GetChildCollectionsRecursive(IIdObject id)
            {
                return repository.GetChildCollectionsRecursive(id);
            }

            public IEnumerable<IServiceObject> GetTypedElementsRecursive(IServiceObject parent)
            {
                return repository.GetTypedElementsRecursive(parent);
            }

            /// <summary>
            /// Does nothing and makes no inner call.
            /// </summary>
            public void CreateProject()
            {
            }

            public bool HasChange(Func<IBatchItem, bool> predicate)
            {
                // The predicate is evaluated by the inner repository, so the answer reflects
                // changes recorded there.
                return repository.HasChange(predicate);
            }

            public IEnumerable<T> GetChildren<T>(IServiceObject parent, QualifiedName qualifiedName) where T : class
            {
                return repository.GetChildren<T>(parent, qualifiedName);
            }

            public T GetCachedModelById<T>(string id) where T : class
            {
                return repository.GetCachedModelById<T>(id);
            }

            public Universal.Collections.IObservableCollection<T> GetAssociatedEntities<T>(IServiceObject model, QualifiedName associationName) where T : class, IServiceObject
            {
                return repository.GetAssociatedEntities<T>(model, associationName);
            }

            public bool UpdateAssociationLink(IIdObject associationId, IIdObject sourceId, string newIndex)
            {
                return repository.UpdateAssociationLink(associationId, sourceId, newIndex);
            }

            public void DeleteAssociation(IIdObject associationId)
            {
                repository.DeleteAssociation(associationId);
            }

            public void CreateAssociationFromIds(IIdObject moveMe,
                IIdObject targetId,
                QualifiedName associationName,
                Universal.Interfaces.ISmartIndex newSmartIndex = null)
            {
                repository.CreateAssociationFromIds(moveMe, targetId, associationName, newSmartIndex);
            }

            public void MoveAndSave(IIdObject movingServiceObjectId, string dropTargetSmartIndex, string targetCollection)
            {
                // Unlike the other *AndSave methods, this one is forwarded to the inner
                // repository's MoveAndSave, so the wrapper does not remove any save step it
                // performs.
                repository.MoveAndSave(movingServiceObjectId, dropTargetSmartIndex, targetCollection);
            }

            public void CopyAssociation(IServiceObject newInstance,
                IServiceObject target,
                ConfigurationServiceClient.Contracts.AssociationsModels.IAssociationModel existingAssociationModel,
                QualifiedName? associationName = null)
            {
                // associationName is forwarded to the inner call together with the three other
                // arguments.
                repository.CopyAssociation(newInstance, target, existingAssociationModel, associationName);
            }

            public IEnumerable<IServiceObject> GetAllServiceObjects()
            {
                return repository.GetAllServiceObjects();
            }

            public System.Collections.Generic.IEnumerable<IServiceObject> GetParents(IServiceObject child)
            {
                return repository.GetParents(child);
            }
        }
    }
}

/*
 * Looks up, creates and updates repository entities of a requested model type as children of a
 * parent id and a qualified name. It also adds associations between two entities. A new model is
 * built from a factory resolved through Autofac as Func<IIdObject, T>, and that factory is cached
 * per type for later calls. After that, the caller's property actions run and the model is added
 * to the repository. The overloads that take a repository leave saving to the caller. The
 * overloads without one open their own repository through the lazy factory and dispose it before
 * returning; UpdateOrCreate also saves before disposing.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project
{
    public class ModelCreator : IModelCreator
    {
        /// <summary>
        /// Filled on the first Create of each type T and reused for every later Create of that
        /// type, so Autofac resolves each factory only once.
        /// </summary>
        private readonly IDictionary<Type, Func<IIdObject, IServiceObject>> cachedModelCreators = new Dictionary<Type, Func<IIdObject, IServiceObject>>();

        private readonly IComponentContext context;
        private Lazy<IRepositoryFactory> repositoryFactory;

        #region Constructor
        public ModelCreator([NotNull] IEnumerable<Func<IIdObject, IServiceObject>> modelCreators, [NotNull] IComponentContext context, [NotNull] Lazy<IRepositoryFactory> repositoryFactory)
        {
            this.context = context;
            this.repositoryFactory = repositoryFactory;
        }
        #endregion

        #region Implementation of IModelCreator
        public T GetOrCreate<T>([NotNull] IRepository repository, [NotNull]IIdObject parentId, [NotNull] QualifiedName qualifiedName, bool alwaysCreate = false, Func<T, bool> predicate = null, params Action<T>[] properties) where T : class, IServiceObject
        {
            T item;
            // When alwaysCreate is true, the lookup is skipped and a new child is always made.
            // Otherwise a new child is made only when no child matches the predicate.
            if (alwaysCreate || (item = GetExisting(repository, parentId, qualifiedName, predicate)) == null)
            {
                item = Create(repository, parentId, qualifiedName, properties);
            }

            return item;
        }

        public T GetExisting<T>([NotNull] IRepository repository, [NotNull]IIdObject parentId, [NotNull] QualifiedName qualifiedName, Func<T, bool> predicate = null) where T : class, IServiceObject
        {
            // A missing parent gives null rather than an exception, and so does a missing child
            // collection. Callers such as GetOrCreate treat null as "create".
            var parent = repository.GetById<IServiceObject>(parentId);
            if (parent == null)
            {
                return null;
            }

            var collection = repository.GetChildCollection<T>(parent, qualifiedName);
            if (collection == null)
            {
                return null;
            }

            // A null predicate matches anything, so the first child in the collection is returned.
            predicate = predicate ?? (_ => true);

            return collection.FirstOrDefault(predicate);
        }

        public T GetExisting<T>([NotNull]IIdObject parentId, [NotNull] QualifiedName qualifiedName, Func<T, bool> predicate = null) where T : class, IServiceObject
        {
            // Opens and disposes its own repository, so any lookup works only within this call.
            using (var repository = repositoryFactory.Value.CreateRepository())
            {
                var parent = repository.GetById<IServiceObject>(parentId);
                if (parent == null)
                {
                    return null;
                }

                var collection = repository.GetChildCollection<T>(parent, qualifiedName);
                if (collection == null)
                {
                    return null;
                }

                predicate = predicate ?? (_ => true);

                return collection.FirstOrDefault(predicate);
            }
        }

        public T Create<T>([NotNull] IRepository repository, [NotNull] IIdObject parentId, [NotNull] QualifiedName qualifiedName, params Action<T>[] properties) where T : class, IServiceObject
        {
            return CreateWithGuid(repository, parentId, qualifiedName, null, properties);
        }

        public T CreateWithGuid<T>([NotNull] IRepository repository, [NotNull] IIdObject parentId, [NotNull] QualifiedName qualifiedName, string newGuid, params Action<T>[] properties) where T : class, IServiceObject
        {
            IIdObject newId;
            // create new id object with same parent / qn but new guid
            if (string.IsNullOrEmpty(newGuid))
            {
                // With a null or empty guid, IdObject creates the guid. Otherwise the caller's
                // guid is used, under the same parent URI and qualified name.
                newId = IdObject.CreateNewId(parentId.UriString, qualifiedName);
            }
            else
            {
                newId = IdObject.CreateNewIdWithGuid(parentId.UriString, qualifiedName, newGuid);
            }

            // create model from id via resolving it
            // --------------------------------------------------
            IServiceObject model = null;
            if (cachedModelCreators.ContainsKey(typeof(T)))
            {
                model = cachedModelCreators[typeof(T)](newId);
            }
            else
            {
                try
                {
                    // Autofac builds Func<IIdObject, T> for a registered T, which lets the model
                    // receive the new id through its constructor. A failure here is rethrown as an
                    // ArgumentException that keeps the original exception as the inner one.
                    var factory = context.Resolve<Func<IIdObject, T>>();
                    cachedModelCreators.Add(typeof(T), factory);
                    model = factory(newId);
                }
                catch (Exception ex)
                {
                    throw new ArgumentException("Cannot find modelcreator for " + typeof(T).Name + ". For this to work, register the model ...As<" + typeof(T).Name + ">().As<IServiceObject>();", ex);
                }
            }

            // run property actions
            properties.Foreach(p => p((T)model));

            // add  model via repository
            // -----------------------------------------------
            repository.Create(model);

            // The cast succeeds because the cached factory for typeof(T) was resolved as
            // Func<IIdObject, T>.
            return (T)model;
        }

        public void GetOrCreateAssociation(IServiceObject left, IServiceObject right, QualifiedName type, IRepository repository, bool alwaysCreate = false)
        {
            IObservableCollection<IServiceObject> existingAssociations = null;

            // Existing links are checked only when alwaysCreate is false and left is already in
            // the repository. In every other case a new association is created without a duplicate
            // check.
            if (!alwaysCreate && repository.GetById<IServiceObject>(left.Id) != null)
            {
                existingAssociations = repository.GetAssociatedEntities<IServiceObject>(left, type);
            }

            // A link whose Id equals right.Id counts as already present and is not added again.
            if (existingAssociations == null || existingAssociations.Any(g => g.Id.Equals(right.Id)) == false)
            {
                repository.CreateAssociation(left, right, type, null, null);
            }
        }

        public T UpdateOrCreate<T>(IIdObject parentId, QualifiedName qualifiedName, params Action<T>[] properties) where T : class, IServiceObject
        {
            using (var repository = repositoryFactory.Value.CreateRepository())
            {
                var item = UpdateOrCreate(repository, parentId, qualifiedName, null, properties);
                // Saves before the using block disposes the repository, so the created or updated
                // item is saved here.
                repository.SaveChanges(false);
                return item;
            }
        }

        /// <summary>
        /// Does not save; the caller owns the repository and must call SaveChanges.
        /// </summary>
        public T UpdateOrCreate<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, Func<T, bool> predicate = null, params Action<T>[] properties) where T : class, IServiceObject
        {
            var model = GetExisting(repository, parentId, qualifiedName, predicate);
            if (model == null)
            {
                // On the create path the property actions run inside Create, so they are applied
                // exactly once either way.
                return Create(repository, parentId, qualifiedName, properties);
            }

            // run property actions
            properties.Foreach(p => p(model));

            repository.Update(model);

            return model;
        }
        #endregion
    }
}

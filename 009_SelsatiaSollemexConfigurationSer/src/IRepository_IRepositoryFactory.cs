/*
 * Declares the factory that builds repositories, either fresh, from an existing repository, with
 * project id patching, or collecting new items. It also registers hooks for create, association,
 * fixed association, delete, association delete and update. Each hook is chosen by a predicate or
 * by type T, and each action receives the affected service object and the repository.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    using Selsatia.Sollemex.Universal.Types;

    public interface IRepositoryFactory
    {
        IRepository CreateRepository();

        /// <summary>
        /// Registers create actions which are triggered by the repository call.
        /// Can be used for creating initial associations eg. triggered by partition creation
        /// </summary>
        /// <param name="predicate">i.e model => model is IFixedIdServiceObject</param>
        /// <param name="action">i.e. (object model) => repository.CreateFixedAssociation((IFixedIdServiceObject)model).WithCollectionUriPart("this is a sample").</param>
        void RegisterCreateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        /// <summary>
        /// Generic counterpart of the predicate overload, with the action receiving the object
        /// typed as T; the same pairing repeats for each hook kind below.
        /// </summary>
        void RegisterCreateAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        void RegisterCreateAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        void RegisterCreateAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        void RegisterCreateFixedAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        void RegisterCreateFixedAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        void RegisterDeleteAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        void RegisterDeleteAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        void RegisterDeleteAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        void RegisterDeleteAssociationAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        void RegisterUpdateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);

        void RegisterUpdateAction<T>(Action<T, IRepository> action)
            where T : IServiceObject;

        IRepository CreateRepository(IRepository repo);

        IRepository CreateRepositoryWithProjectIdPatching(string projectId);

        /// <summary>
        /// disposeOrigin is optional and false by default.
        /// </summary>
        IRepository CreateRepositoryWithNewItems(IRepository repository, bool disposeOrigin = false);
    }

    /// <summary>
    /// Repository that also exposes the service objects it has newly created.
    /// </summary>
    public interface IRepositoryWithNewItems : IRepository
    {
        IEnumerable<IServiceObject> NewItems { get; }
    }
}

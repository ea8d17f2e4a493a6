/*
 * Creates repositories and collects handlers for create, association, fixed association, delete,
 * delete association and update operations on service objects. Each kind has two registration
 * forms: a predicate plus an action on IServiceObject, or a generic action whose type parameter
 * selects the objects.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System;

    public interface IRepositoryFactory
    {
        IRepository CreateRepository();
        /// <summary>
        /// The predicate decides which service objects the action applies to.
        /// </summary>
        void RegisterCreateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        /// <summary>
        /// This generic overload is constrained to IServiceObject, so the action receives the
        /// object already typed as T, together with the repository.
        /// </summary>
        void RegisterCreateAction<T>(Action<T, IRepository> action) where T : IServiceObject;
        void RegisterCreateAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        void RegisterCreateAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject;
        void RegisterCreateFixedAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        void RegisterCreateFixedAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject;
        void RegisterDeleteAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        void RegisterDeleteAction<T>(Action<T, IRepository> action) where T : IServiceObject;
        void RegisterDeleteAssociationAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        void RegisterDeleteAssociationAction<T>(Action<T, IRepository> action) where T : IServiceObject;
        void RegisterUpdateAction(Predicate<IServiceObject> predicate, Action<IServiceObject, IRepository> action);
        void RegisterUpdateAction<T>(Action<T, IRepository> action) where T : IServiceObject;
    }
}

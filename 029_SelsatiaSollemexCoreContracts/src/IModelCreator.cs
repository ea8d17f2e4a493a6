namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;
    using System;

    /// <summary>
    /// Finds or creates entities below a parent in a repository.
    /// </summary>
    public interface IModelCreator
    {
        /// <exception cref="ArgumentException">More than one entity found</exception>
        T GetOrCreate<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, bool alwaysCreate = false, Func<T, bool> predicate = null, params Action<T>[] properties) where T : class, IServiceObject;

        /// <summary>
        /// Only looks up; the predicate narrows down several candidates.
        /// </summary>
        T GetExisting<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, Func<T, bool> predicate = null) where T : class, IServiceObject;

        /// <exception cref="InvalidCastException">The found object is not of type <typeparamref name="T"/>.</exception>
        /// <exception cref="System.ArgumentException">A current running transaction exists, that does not occur in the schema of the instance of the Repository class.</exception>
        T Create<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, params Action<T>[] properties) where T : class, IServiceObject;

        /// <summary>
        /// Like Create, but lets the caller supply the new id as a GUID string.
        /// </summary>
        T CreateWithGuid<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, string newGuid = null, params Action<T>[] properties) where T : class, IServiceObject;

        /// <summary>
        /// Applies the property setters to a found entity, or creates it when none matches.
        /// </summary>
        T UpdateOrCreate<T>(IRepository repository, IIdObject parentId, QualifiedName qualifiedName, Func<T, bool> predicate = null, params Action<T>[] properties) where T : class, IServiceObject;

        /// <summary>
        /// Overload without a repository argument.
        /// </summary>
        T UpdateOrCreate<T>(IIdObject parentId, QualifiedName qualifiedName, params Action<T>[] properties) where T : class, IServiceObject;

        /// <exception cref="InvalidCastException">The found object is not of type <see cref="IServiceAssociationLinkObject" />.</exception>
        void GetOrCreateAssociation(IServiceObject left, IServiceObject right, QualifiedName type, IRepository repository, bool alwaysCreate = false);

        /// <exception cref="ArgumentException">Found more than one entity with the parameters</exception>
        T GetExisting<T>(IIdObject parentId, QualifiedName qualifiedName, Func<T, bool> predicate = null) where T : class, IServiceObject;
    }
}

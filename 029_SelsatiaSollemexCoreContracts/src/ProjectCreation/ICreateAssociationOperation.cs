using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Links two created entities by setting the source as an observable collection on the target.
    /// Callers check CanAssociate before Associate, because not every pair of service objects can
    /// be linked. The repository passed in holds the items created so far.
    /// </summary>
    public interface ICreateAssociationOperation
    {
        /// <summary>
        /// Determines whether the specified source collection can be associated with the specified target.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can associate the specified source collection; otherwise, <c>false</c>.
        /// </returns>
        bool CanAssociate(IServiceObject source, IServiceObject target);

        /// <summary>
        /// Sets the source as observable collection into the target.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        void Associate(IRepository repository, IServiceObject source, IServiceObject target);
    }
}

using System.Collections.Generic;
using System.Data;
using Selsatia.BaseSystem.Data.Queryable;

namespace Selsatia.BaseSystem.Data.Association
{
    /// <summary>
    /// Read-only association queries. Exists and Get come from IQueryableRepository.
    /// </summary>
    public interface IQueryableAssociationRepository : IQueryableRepository<IAssociation>
	{
        /// <summary>
        /// Finds all the association with the specifed relationship id and uid.
        /// </summary>
        /// <param name="relatedId">The related id.</param>
        /// <param name="associationUid">The association uid.</param>
        /// <returns>Collection of association</returns>
        /// <exception cref="System.ArgumentException">associationUid; associationUid is null or empty</exception>
        IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId, string associationUid);

        /// <summary>
        /// Finds all the association with the specifed relationship id.
        /// </summary>
        /// <param name="relatedId">The related id.</param>
        /// <returns>Collection of association.</returns>
        IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId);

        /// <summary>
        /// Gets the association with the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        IAssociation GetById(EntityKey id);

        /// <summary>
        /// Finds all the association with the specifed relationship ids.
        /// </summary>
        /// <param name="relatedIds">The related ids.</param>
        IEnumerable<IAssociation> FindByRelatedIds(IEnumerable<EntityKey> relatedIds);

        /// <summary>
        /// Gets all the association key:value pairs.
        /// </summary>
        /// <returns>Collection of key value pairs.</returns>
        IEnumerable<KeyValuePair<string, string>> GetAllAssociationKeys();

        /// <summary>
        /// Creates an association key from the specified parameters.
        /// </summary>
        /// <param name="associationUid">The association uid.</param>
        /// <param name="fromEntityId">From entity id.</param>
        /// <param name="toEntityId">To entity id.</param>
        /// <returns>A unique association key value. </returns>
        string CreateAssociationKey(string associationUid, EntityKey fromEntityId, EntityKey toEntityId);
	}
}

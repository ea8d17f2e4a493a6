using System.Collections.Generic;
using Selsatia.BaseSystem.Url;

namespace Selsatia.BaseSystem.Data.Association
{
    /// <summary>
    /// Write side of association storage. Lookups come from IQueryableAssociationRepository.
    /// </summary>
    public interface IAssociationRepository : IQueryableAssociationRepository
    {
        /// <summary>
        /// Inserts the specified association.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="associationEntityUrl">The association entity url.</param>
        /// <param name="end1">The end1.</param>
        /// <param name="end2">The end2.</param>
        /// <param name="associationUid">The association uid.</param>
        /// <param name="removable">if set to <c>true</c> [removable].</param>
        /// <param name="sortIndex1">Index1 Segment value.</param>
        /// <param name="sortIndex2">Index2 Segment value.</param>
        /// <returns>The created association.</returns>
        IAssociation Insert(EntityKey primaryKey, RestUri associationEntityUrl, EntityKey end1, EntityKey end2, string associationUid, bool removable, string sortIndex1, string sortIndex2);

        /// <summary>
        /// Deletes the specified association.
        /// </summary>
        /// <param name="association">The association.</param>
        /// <exception cref="System.ArgumentNullException">association; association is null</exception>
        bool Delete(IAssociation association);

        /// <summary>
        /// Deletes the association with the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <exception cref="System.ArgumentNullException">id; id is null</exception>
        bool Delete(EntityKey id);

        /// <summary>
        /// Does the association exist.
        /// </summary>
        /// <param name="end1">The end1.</param>
        /// <param name="end2">The end2.</param>
        /// <param name="associationUid">The association uid.</param>
        /// <param name="associationCache">The association cache.</param>
        bool DoesAssociationExist(EntityKey end1, EntityKey end2, string associationUid, IDictionary<string, IList<string>> associationCache);
    }
}

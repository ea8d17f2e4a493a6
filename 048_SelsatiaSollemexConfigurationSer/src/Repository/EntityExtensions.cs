using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Contains extension methods for entities
    /// </summary>
    static class EntityExtensions
    {
        /// <summary>
        /// Determines if the entity has a parent entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns><see langword="true"/>, if the entity has a parent otherwise <see langword="false"/>.</returns>
        public static bool HasParent(this IServiceObject entity)
        {
            // A null entity counts as having no parent; false is returned only when the id yields
            // no parent id object.
            return entity?.Id.GetParentIdObject() != null;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    /// <summary>
    /// Finds the links of the device's user data between an entity and entities of another type.
    /// </summary>
    public static class UserDataMergerHelper
    {
        /// <summary>
        /// The links with one end of entityType whose id is entityId and the other end of
        /// associatedType.
        /// </summary>
        public static IEnumerable<IAssociationLink> GetMatchingUserDataAssociations(IEnumerable<IAssociationLink> associations, string entityId, EntityType entityType, EntityType associatedType)
        {
            return associations.Where(association =>
                association.AssociationMembers.Any(member => member.Category == entityType && member.IdObject?.Id == entityId) &&
                association.AssociationMembers.Any(member => member.Category == associatedType));
        }

        /// <summary>
        /// The first such link, or null.
        /// </summary>
        public static IAssociationLink GetMatchingUserDataAssociation(IEnumerable<IAssociationLink> associations, string entityId, EntityType entityType, EntityType associatedType)
        {
            return GetMatchingUserDataAssociations(associations, entityId, entityType, associatedType).FirstOrDefault();
        }

        /// <summary>
        /// The id of the link's end of the given type, or null.
        /// </summary>
        public static IIdObject GetLinkItemIdOfType(IAssociationLink association, EntityType entityType)
        {
            return association.AssociationMembers.FirstOrDefault(member => member.Category == entityType)?.IdObject;
        }
    }
}

/*
 * One end of a bidirectional association: an id, a sort index and a category. The category is
 * fixed at construction, while the sort index changes only through UpdateSortIndex.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class BidirectionalAssociationMember : IBidirectionalAssociationMember
    {
        public BidirectionalAssociationMember(IIdObject id, string sortIndex, EntityType category = EntityType.None)
        {
            IdObject = id;
            SortIndex = sortIndex;
            Category = category;
        }

        public string SortIndex { get; private set; }

        public IIdObject IdObject { get; set; }

        public EntityType Category { get; }

        public void UpdateSortIndex(string newIndex)
        {
            // No check is made; null or any text replaces the current index.
            SortIndex = newIndex;
        }

        public override string ToString()
        {
            return $"{IdObject} ({Category})";
        }
    }
}

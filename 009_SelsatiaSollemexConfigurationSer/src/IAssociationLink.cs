/*
 * Contract for a link between bidirectional association members, usually queried from one side:
 * most members take the source id and answer for the other end, such as its id, target category or
 * sort index.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IAssociationLink : IServiceObject
    {
        bool Deletable { get; }
        string Uaid { get; }
        System.Collections.Generic.IList<ConfigurationServiceClient.Contracts.AssociationsModels.IBidirectionalAssociationMember> AssociationMembers { get; }

        /// <summary>
        /// Resolves the other end as an object of type T through the repository that is passed in.
        /// </summary>
        T GetOtherAssociation<T>(IIdObject sourceId, IRepository repository) where T : class;

        IIdObject GetOtherAssociationId(IIdObject sourceId);

        Selsatia.Sollemex.Universal.Types.EntityType GetTargetCategory(IIdObject sourceId);

        bool IsAssociatedWith(string sourceId);

        /// <summary>
        /// Overload that compares the link against a unidirectional link instead of an id string.
        /// </summary>
        bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink);
        string GetSortIndex(IIdObject sourceId);
        string GetOtherSortIndex(IIdObject sourceId);
        void UpdateSortIndex(IIdObject sourceId, string newIndex);
    }
}

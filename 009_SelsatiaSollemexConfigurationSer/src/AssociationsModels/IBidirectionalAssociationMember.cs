namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// An entity that takes part in an association; it exposes its id, its category and a sort
    /// index that orders it among the other members.
    /// </summary>
    public interface IBidirectionalAssociationMember
    {
        /// <summary>
        /// Gets or sets the id object of the member.
        /// </summary>
        IIdObject IdObject { get; set; }

        /// <summary>
        /// Gets the Category of the member.
        /// </summary>
        EntityType Category { get; }

        /// <summary>Gets sort index value</summary>
        string SortIndex { get; }

        /// <summary>Updates the sort index to a new value</summary>
        /// <param name="newIndex">The sort index value (it should be exactly five characters long).</param>
        void UpdateSortIndex(string newIndex);
    }
}

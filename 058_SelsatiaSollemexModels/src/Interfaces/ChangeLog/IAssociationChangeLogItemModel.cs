namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines the association change log item model
    /// </summary>
    public interface IAssociationChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets the action
        /// </summary>
        string Action { get; }

        /// <summary>
        /// Gets the name of the entity1.
        /// </summary>
        /// <value>
        /// The name of the entity1.
        /// </value>
        string EntityName1 { get; }

        /// <summary>
        /// Gets the name of the entity2.
        /// </summary>
        /// <value>
        /// The name of the entity2.
        /// </value>
        string EntityName2 { get; }

        /// <summary>
        /// Gets the name of the resource1.
        /// </summary>
        /// <value>
        /// The name of the resource1.
        /// </value>
        string ResourceName1 { get; }

        /// <summary>
        /// Gets the name of the resource2.
        /// </summary>
        /// <value>
        /// The name of the resource2.
        /// </value>
        string ResourceName2 { get; }
    }
}

namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Models.Parser;
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines the entity change log item model
    /// </summary>
    public interface IEntityChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets the type of the changed object URI.
        /// </summary>
        /// <value>
        /// The type of the changed object URI.
        /// </value>
        string ChangedObjectUri { get; }

        /// <summary>
        /// Gets the type of the content.
        /// </summary>
        /// <value>
        /// The type of the content.
        /// </value>
        string ContentType { get; }

        /// <summary>
        /// Gets the type of the changed entity.
        /// </summary>
        /// <value>
        /// The type of the changed entity.
        /// </value>
        string ChangedEntityType { get; }

        /// <summary>
        /// Gets the type of the changed entity sub.
        /// </summary>
        /// <value>
        /// The type of the changed entity sub.
        /// </value>
        string ChangedEntitySubType { get; }

        /// <summary>
        /// Gets the name of the changed entity.
        /// </summary>
        /// <value>
        /// The name of the changed entity.
        /// </value>
        string ChangedEntityName { get; }

        /// <summary>
        /// Gets the type of the change action.
        /// </summary>
        /// <value>
        /// The type of the change action.
        /// </value>
        string ChangeActionType { get; }

        /// <summary>
        /// Gets the changed properties.
        /// </summary>
        /// <value>
        /// The changed properties.
        /// </value>
        IList<EntityChangeLogItemChangedProperty> ChangedProperties { get; }

        /// <summary>
        /// Gets the changed nodes.
        /// </summary>
        /// <value>
        /// The changed nodes.
        /// </value>
        IList<EntityChangeLogItemChangedNode> ChangedNodes { get; }
    }
}

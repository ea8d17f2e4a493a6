namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines a changelog item move model
    /// </summary>
    public interface IMoveChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets the moved entity name.
        /// </summary>
        /// <value>
        /// The name of the moved entity.
        /// </value>
        string MovedEntityName { get; }

        /// <summary>
        /// Gets the old parent.
        /// </summary>
        /// <value>
        /// The old parent.
        /// </value>
        string OldParent { get; }

        /// <summary>
        /// Gets the new parent.
        /// </summary>
        /// <value>
        /// The new parent.
        /// </value>
        string NewParent { get; }
    }
}

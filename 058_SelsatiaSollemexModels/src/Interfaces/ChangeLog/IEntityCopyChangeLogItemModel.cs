namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Defines a ChangeLogItem entity copy operation.
    /// </summary>
    public interface IEntityCopyChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the copy to name.
        /// </summary>
        string CopyToName { get; }

        /// <summary>
        /// Gets the copy from name.
        /// </summary>
        string CopyFromName { get; }

        /// <summary>
        /// Gets the type of the changed object URI.
        /// </summary>
        /// <value>
        /// The type of the changed object URI.
        /// </value>
        string ChangedObjectUri { get; }
    }
}

namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines the import knx group addresses change log model
    /// </summary>
    public interface IImportKnxGroupAddressesChangeLogItemModel : IChangeLogItemModel, IServiceObject, IEntityModel
    {
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        string FileName { get; }

        /// <summary>
        /// Gets the import URL.
        /// </summary>
        /// <value>
        /// The import URL.
        /// </value>
        string ImportUrl { get; }
    }
}

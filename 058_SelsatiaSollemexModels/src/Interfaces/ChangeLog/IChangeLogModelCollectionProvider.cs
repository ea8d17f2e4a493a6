namespace Selsatia.Sollemex.Models.Interfaces.ChangeLog
{
    using Selsatia.Sollemex.Universal.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.ChangeLog;

    /// <summary>
    /// Defines a provider to create a <see cref="IChangeLogItemModel"/> collection.
    /// </summary>
    public interface IChangeLogModelCollectionProvider
    {
        /// <summary>
        /// Gets the change log collection.
        /// </summary>
        /// <returns>The change log collection.</returns>
        IServiceObjectReadOnlyCollection GetChangeLogCollection();
    }
}

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a slot element contained in a merged slot element.
    /// </summary>
    public interface IPackageContainedSlotModel
    {
        /// <summary>
        /// Gets the package specific Id of the slot element.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        string Id { get; }
    }
}

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// logic application package information model.
    /// </summary>
    public interface IPackageLogicApplicationModel
    {
        /// <summary>
        /// Gets the ram memory consumption in kilobyte.
        /// </summary>
        /// <value>
        /// The ram.
        /// </value>
        double Ram { get; }

        /// <summary>
        /// Gets the flash memory consumption in kilobyte.
        /// </summary>
        /// <value>
        /// The flash.
        /// </value>
        double Flash { get; }
    }
}

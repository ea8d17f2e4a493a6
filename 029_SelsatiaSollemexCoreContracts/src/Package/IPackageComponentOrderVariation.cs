namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// The variation of the component order within package
    /// </summary>
    public interface IPackageComponentOrderVariation
    {
        /// <summary>
        /// The variation index
        /// </summary>
        int Index { get; }
        
        /// <summary>
        /// The variation order number
        /// </summary>
        string Number { get; }

        /// <summary>
        /// The description for the variation component order
        /// </summary>
        string Description { get; }
    }
}

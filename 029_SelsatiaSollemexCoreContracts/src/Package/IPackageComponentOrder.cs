using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// The component order within package
    /// </summary>
    public interface IPackageComponentOrder
    {
        /// <summary>
        /// The order number
        /// </summary>
        string Number { get; }

        /// <summary>
        /// The description for the component order
        /// </summary>
        string Description { get; }

        /// <summary> 
        /// Get all component order variations 
        /// </summary> 
        IEnumerable<IPackageComponentOrderVariation> Variations { get; }
    }
}

using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines package parameter change attributes.
    /// </summary>
    public interface IPackageParameterChangeAttributes
    {
        /// <summary>
        /// Gets the dependency parameter.
        /// </summary>
        /// <value>
        /// The dependency parameter.
        /// </value>
        IEnumerable<string> DependencyParameter { get; }

        /// <summary>
        /// Gets the set attributes.
        /// </summary>
        /// <value>
        /// The set attribute.
        /// </value>
        IEnumerable<IPackageParameterSetAttribute> SetAttributes { get; }
    }
}

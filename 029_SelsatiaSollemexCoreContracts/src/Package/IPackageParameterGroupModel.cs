using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a group parameter model.
    /// </summary>
    public interface IPackageParameterGroupModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets a value indicating whether the header is expandable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if expanded; otherwise, <c>false</c>.
        /// </value>
        bool Expanded { get; }
    }
}

using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a header parameter.
    /// </summary>
    public interface IPackageParameterHeaderModel: IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets a value indicating whether has separator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if separator; otherwise, <c>false</c>.
        /// </value>
        bool Separator { get; }
    }
}

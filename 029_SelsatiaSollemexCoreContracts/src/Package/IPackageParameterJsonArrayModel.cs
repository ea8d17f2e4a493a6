using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a json array parameter.
    /// </summary>
    public interface IPackageParameterJsonArrayModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        string Value { get; }
    }
}

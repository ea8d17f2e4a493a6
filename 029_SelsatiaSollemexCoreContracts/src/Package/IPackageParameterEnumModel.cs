using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines an enumeration parameter.
    /// </summary>
    public interface IPackageParameterEnumModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Gets the values.
        /// </summary>
        IEnumerable<string> Values { get; }
    }
}

using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a parameter channel ref.
    /// </summary>
    public interface IPackageParameterChannelRefModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        IEnumerable<string> Values { get; }
    }
}

using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a parameter channel.
    /// </summary>
    public interface IPackageParameterChannelModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        IEnumerable<string> Values { get; }

        /// <summary>
        /// Gets a value indicating whether derived channels should be shown.
        /// </summary>
        /// <value>
        ///   <c>true</c> if derived channels should be shown; otherwise, <c>false</c>.
        /// </value>
        bool ShowDerived { get; }

        /// <summary>
        /// Gets the any restricted channel selection functionality.
        /// </summary>
        /// <value>
        /// The selection functionality.
        /// </value>
        ParameterChannelSelectionType RestrictSelection { get; }
    }
}

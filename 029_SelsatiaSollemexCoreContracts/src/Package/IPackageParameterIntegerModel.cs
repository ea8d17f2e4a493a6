using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines an integer parameter.
    /// </summary>
    public interface IPackageParameterIntegerModel: IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        int Minimum { get; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        int Maximum { get; }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        int Resolution { get; }

        /// <summary>
        /// Gets a unit to append to value.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        string Unit { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        string DefaultValue { get; }
    }
}

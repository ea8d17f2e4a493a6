using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a float parameter.
    /// </summary>
    public interface IPackageParameterFloatModel: IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the minimum.
        /// </summary>
        double Minimum { get; }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        double Maximum { get; }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        double Resolution { get; }

        /// <summary>
        /// Gets a unit to append to value.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        string Unit { get; }

        /// <summary>
        /// Gets the number of digits after the '.'.
        /// </summary>
        int Digits { get; }
        /// <summary>
        /// Gets the default value.
        /// </summary>
        string DefaultValue { get; }
    }
}

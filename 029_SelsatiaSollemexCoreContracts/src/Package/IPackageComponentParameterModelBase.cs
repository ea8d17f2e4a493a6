using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a component parameter.
    /// </summary>
    public interface IPackageComponentParameterModelBase : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the estimated time to configure this component parameter.
        /// </summary>
        TimeSpan ConfigurationEstimate { get; }

        /// <summary>
        /// Gets a value indicating wether this parameter should only be configured when the value changes.
        /// </summary>
        bool ConfigOnlyWhenChanged { get; } 
    }
}

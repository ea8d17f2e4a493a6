using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a bool parameter.
    /// </summary>
    public interface IPackageParameterBoolModel: IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        string DefaultValue { get; }
    }
}

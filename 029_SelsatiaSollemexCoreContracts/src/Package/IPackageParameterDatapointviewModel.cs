using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// No very permissive restricted datapoint view model.
    /// </summary>
    public interface IPackageParameterDatapointviewModel : IPackageParameterModelBase, ICloneable
    {
        /// <summary>
        /// Gets the datapoint view defining values.
        /// </summary>
        IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> Values { get; }
    }
}

using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines parameter list.
    /// </summary>
    public interface IPackageParameterHostModel : IPackageParameterHostBaseModel
    {
        /// <summary>
        /// Gets the package parameters.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        IEnumerable<IPackageParameterModelBase> Parameter { get; }

        /// <summary>
        /// Gets the first package parameter model in collection identified by given urn or <c>null</c>.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IPackageParameterModelBase GetParameter(string id);
    }
}

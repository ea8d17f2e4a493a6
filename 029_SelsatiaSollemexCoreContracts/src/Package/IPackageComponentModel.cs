using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines device component model.
    /// </summary>
    public interface IPackageComponentModel : IPackageComponentModelBase, IPackageParameterHostModel
    {
        /// <summary>
        /// Gets a value indicating whether this instance is standalone (only standalone components are listed in adding component dialog).
        /// </summary>
        bool Standalone { get; }

        /// <summary>
        /// Gets the package component models.
        /// </summary>
        /// <value>
        /// The sub components.
        /// </value>
        IEnumerable<IPackageSubComponentModel> SubComponents { get; }

        /// <summary>
        /// Gets the package sub component model dictionary.
        /// </summary>
        /// <value>
        /// The sub component dictionary.
        /// </value>
        IDictionary<string, IPackageSubComponentModel> SubComponentDictionary { get; set; }

        /// <summary>
        /// Gets the first package sub component model in collection identified by given urn or <c>null</c>.
        /// </summary>
        /// <param name="urn"></param>
        /// <returns></returns>
        IPackageSubComponentModel GetSubComponent(string urn);
    }
}

using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Resolves the correct parent of a <see cref="IPackageSubComponentModel"/>
	/// </summary>
	public interface IParentComponentResolver
	{
		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <param name="possibleParents">The possible parents which could have a correct parent-child relation.</param>
		/// <param name="packageSubComponentModel">The package sub component.</param>
		/// <returns>Found parent component or null if no eligible item was found.</returns>
		IPackageComponentModel GetParent(IEnumerable<IPackageComponentModel> possibleParents, IPackageSubComponentModel packageSubComponentModel);
	}
}

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Components
{
	/// <summary>
	/// Resolves the corresponding child collection.
	/// </summary>
	public interface IComponentChildCollectionResolver
	{
		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <param name="componentModel">The component model.</param>
		/// <returns>The child collection or null if no corresponding collection was not found.</returns>
		IObservableCollection<IViewModel> GetChildren(IComponentModelBase componentModel);
	}
}

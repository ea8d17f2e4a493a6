using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Components
{
	/// <summary>
	/// Defines methods for the component tile.
	/// </summary>
	public interface ISubComponentTileViewModel : IComponentTileViewModelBase<ISubComponentModel>
	{
		/// <summary>
		/// Gets the sub component type.
		/// </summary>
		/// <returns>The sub component type.</returns>
		SubComponentType GetSubComponentType();
	}
}

using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Components
{
	/// <summary>
	/// Defines the tile of a component in the building structure view.
	/// </summary>
	public interface IComponentTileViewModel : IComponentTileViewModelBase<IComponentModel>
	{
	}
}

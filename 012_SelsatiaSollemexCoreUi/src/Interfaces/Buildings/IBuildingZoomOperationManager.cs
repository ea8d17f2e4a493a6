using System.Collections.Generic;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Buildings;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Encapsulates the logic for operations in the building zoom.
	/// </summary>
	public interface IBuildingZoomOperationManager
	{
		/// <summary>
		/// Deletes items asynchronous.
		/// </summary>
		/// <param name="items">Items to delete.</param>
		/// <param name="afterDeleteAction">Action to be executed after deletion. Gets called for every item in <paramref name="items"/>.</param>
		/// <param name="ignoreErrors">If true, <paramref name="afterDeleteAction"/> gets called, even if deletion for an item failed.</param>
		/// <returns>Task.</returns>
		Task<IDeviceOperationResult> DeleteItems(ICollection<IViewModel> items, System.Action<IViewModel> afterDeleteAction, bool ignoreErrors = false);

		/// <summary>
		/// Gets the number of subordinate elements of a list of items.
		/// </summary>
		/// <param name="items">Items.</param>
		/// <returns>ContainedElementCount.</returns>
		BuildingZoomOperationManager.ContainedElementCount GetContainedElementsCount(ICollection<IViewModel> items);
	}
}

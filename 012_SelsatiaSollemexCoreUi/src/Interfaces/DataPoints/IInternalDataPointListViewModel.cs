using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the view model list for internal datapoints
	/// </summary>
	public interface IInternalDataPointListViewModel : IEditableDataPointListViewModelBase, IDropTarget
	{
		/// <summary>
		/// Adds the data point.
		/// </summary>
		/// <param name="newData">The new data.</param>
		void AddDataPoint(IDataPointModel newData);

		/// <summary>
		/// Creates the new model.
		/// </summary>
		IInternalDataPointModel CreateNewModel();

		/// <summary>
		/// Creates the data point capability guard.
		/// </summary>
		/// <param name="amountOfRequestedDataPointToAdd">The amount of requested data point to add.</param>
		/// <returns>Resulting value.</returns>
		IDataPointCapabilityGuard CreateDataPointCapabilityGuard(int amountOfRequestedDataPointToAdd);
	}
}

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Interface for the viewmodel collection factory for internal datapoints.
	/// </summary>
	public interface IInternalDataPointViewModelCollectionFactory
	{
		/// <summary>
		/// Creates the specified device model.
		/// </summary>
		/// <param name="deviceModel">The device model.</param>
		/// <returns>An observable viewmodel collection of internal datapoints.</returns>
		SelsatiaObservableCollection<IInternalDataPointViewModel> Create(IPhysicalDeviceModel deviceModel);
	}
}

using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the datapoints view model.
	/// </summary>
	public interface IDataPointHostViewModel
	{
		/// <summary>
		/// Gets the device control view models.
		/// </summary>
		ObservableCollection<IDataPointDeviceControlViewModel> DeviceControlViewModels { get;}

		/// <summary>
		/// Clears the datapoints from devices.
		/// </summary>
		void ClearDataPointsFromDevices();

		/// <summary>
		/// Reloads the datapoints from devices.
		/// </summary>
		void ReloadDataPointsFromDevices();
	}
}

using System.Collections.ObjectModel;
using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the view model of the device data point flat list
	/// </summary>
	public interface IDeviceDataPointFlatListViewModel : IBigDataPointListViewModelBase, INotifyPropertyChanged, IWeakEventListenerHost
	{
		/// <summary>
		/// Gets the data point view model collection.
		/// </summary>
		/// <value>The data point view model collection.</value>
		ObservableCollection<IDeviceDataPointViewModel> DataPointViewModelCollection { get; }

		/// <summary>
		/// Currently selected datapoint. Also used to scroll this datapoint into view.
		/// </summary>
		IDeviceDataPointViewModel ItemInView { get; set; }

		/// <summary>
		/// Loads the datapoints.
		/// </summary>
		void LoadDataContext();
	}
}

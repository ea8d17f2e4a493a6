using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the view model of a big datapoint list ViewModel
	/// </summary>
	/// <seealso cref="System.IDisposable" />
	/// <seealso cref="Universal.Interfaces.ViewModels.IListViewModel" />
	public interface IBigDataPointListViewModelBase: IListViewModel, IDisposable
	{
		/// <summary>
		/// Gets the data point monitoring information of the current device.
		/// </summary>
		/// <value>The data point monitoring information.</value>
		IDataPointOnlineMonitoringInformation DataPointMonitoringInformation { get; }

		/// <summary>
		/// Gets or sets the datapoint which will be scrolled into view when the datapoint view becomes activated
		/// </summary>
		/// <value>The object to scroll to.</value>
		object ScrollIntoViewObject { get; set; }

		/// <summary>
		/// Gets the device session model.
		/// </summary>
		IPhysicalDeviceModel PhysicalDevice { get; }

		/// <summary>
		/// Gets or sets the selected items.
		/// </summary>
		ObservableCollection<object> SelectedItems { get; set; }

		/// <summary>
		/// Filters the datapoint collection, used with the filtering feature.
		/// </summary>
		/// <param name="filter">The filter.</param>
		void FilterDatapointCollection(string filter);

		/// <summary>
		/// Sets the new value for the datapoint when new UI values are selected.
		/// </summary>
		/// <param name="propertyName">Property name to setting in the datapoint.</param>
		/// <param name="dataPointViewModel">The dataPoint to setting the new values.</param>
		void SetNewGdsValue(string propertyName, IDataPointViewModel dataPointViewModel);

		/// <summary>
		/// Gets the current datapoint value form the device.
		/// </summary>
		/// <returns>Task.</returns>
		Task GetCurrentDatapointsValue();
	}
}

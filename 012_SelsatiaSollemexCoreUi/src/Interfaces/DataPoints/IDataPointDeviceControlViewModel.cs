using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the view model of the datapoint device control.
	/// </summary>
	public interface IDataPointDeviceControlViewModel: INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the list of devices and the datapoints to show inside the datapoint device control.
		/// </summary>
		/// <value>
		///The list of items contains the device with his datapoints to use them as observable collection of the datatemplate.
		/// </value>
		IEnumerable<Control> DataPointControls { get; }

		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>The model.</value>
		IPhysicalDeviceModel Model { get; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; }

		/// <summary>
		/// Gets or sets a value indicating whether [expanded].
		/// </summary>
		/// <value><c>true</c> if [expanded]; otherwise, <c>false</c>.</value>
		bool Expanded { get; set; }

		/// <summary>
		/// Gets the start monitoring command.
		/// </summary>
		/// <value>The start monitoring command.</value>
		ICommand StartMonitoringCommand { get; }

		/// <summary>
		/// Gets the stop monitoring command.
		/// </summary>
		/// <value>The stop monitoring command.</value>
		ICommand StopMonitoringCommand { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is monitoring.
		/// </summary>
		/// <value><c>true</c> if this instance is monitoring; otherwise, <c>false</c>.</value>
		bool IsMonitoring { get; set; }

		/// <summary>
		/// Gets the license information
		/// </summary>
		IFeatureLicensingButtonViewModel FeatureLicensingInfo { get; }

		/// <summary>
		/// Gets the icon resource.
		/// </summary>
		string IconResource { get; }
	}
}

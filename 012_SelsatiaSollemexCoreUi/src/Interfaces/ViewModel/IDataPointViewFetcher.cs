using System;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Interface for getting the instances of the datapoint controls.
	/// </summary>
	/// <seealso cref="System.IDisposable" />
	public interface IDataPointViewFetcher : IDisposable
	{
		/// <summary>
		/// Gets the knx data point control.
		/// </summary>
		Control KnxDataPointControl { get; }

		/// <summary>
		/// Gets the internal data point control.
		/// </summary>
		Control InternalDataPointControl { get; }

		/// <summary>
		/// Gets the device data point control.
		/// </summary>
		Control DeviceDataPointControl { get; }

	}
}

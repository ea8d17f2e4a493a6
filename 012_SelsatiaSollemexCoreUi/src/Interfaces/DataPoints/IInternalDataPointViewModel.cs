using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines properties and methods for the view model of the internal datapoint
	/// </summary>
	public interface IInternalDataPointViewModel : IDataPointViewModel, IDragSource, IPropertyDropInfo, IDragDropInfo, INotifyDataErrorInfo
	{
		/// <summary>
		/// Gets the available data point types.
		/// </summary>
		IEnumerable<string> DataPointTypes { get; }

		/// <summary>
		/// The saves the datapoint.
		/// </summary>
		ICommand SaveCommand { get; }

		/// <summary>
		/// Gets or sets the data point type urn.
		/// </summary>
		/// <value>The data point type urn.</value>
		string DataPointTypeUrn { get; set; }

		/// <summary>
		/// Gets or sets the name of the data point.
		/// </summary>
		/// <value>
		/// The name of the data point.
		/// </value>
		string DataPointName { get; set; }

		/// <summary>
		/// Gets or sets the type of the salected data point.
		/// </summary>
		/// <value>The type of the salected data point.</value>
		IDataPointTypeViewModel SelectedDataPointType { get; set; }
	}
}

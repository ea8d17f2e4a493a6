using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Defines methods for the data point type view model.
	/// </summary>
	public interface IDataPointTypeViewModel
	{
		/// <summary>
		/// Gets the data point type urn.
		/// </summary>
		/// <value>
		/// The data point type urn.
		/// </value>
		string DataPointTypeUrn { get; }

		/// <summary>
		/// Gets the localized datapoint type.
		/// </summary>
		string LocalizedDatapointType { get; }
	}
}

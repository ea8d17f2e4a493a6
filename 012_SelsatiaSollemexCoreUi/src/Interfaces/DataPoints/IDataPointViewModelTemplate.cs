using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Marks the template row of a data point list, through which a new data point is entered; it is no data point of the project yet.
	/// </summary>
	public interface IDataPointViewModelTemplate : IDataPointViewModel
	{
	}
}

using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
	/// <summary>
	/// Interface for the datapoint container view model.
	/// </summary>
	public interface IDataPointContainerViewModel : IViewModel, INotifyPropertyChanged, ISelectable
	{
		/// <summary>
		/// Gets or sets a value indicating whether the datapoint area is busy.
		/// </summary>
		bool ShowBusyIndicator { get; set; }

		/// <summary>
		/// Gets a value indicating whether the addresstab of the datapointview is expanded.
		/// </summary>
		bool IsAddressTabExpanded { get; set; }


		/// <summary>
		/// Gets a value indicating whether the addresstab of the datapointview is sidebarExpanded.
		/// </summary>
		bool IsSidebarExpanded { get; set; }
	}
}

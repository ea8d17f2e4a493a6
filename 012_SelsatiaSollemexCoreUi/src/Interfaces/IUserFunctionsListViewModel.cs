using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
	/// <summary>
	/// Defines properties and methods to manage the user functions list.
	/// </summary>
	public interface IUserFunctionsListViewModel : IDetachable, IAttachable, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the visible user access items view.
		/// </summary>
		/// <value>
		/// The visible user access items view.
		/// </value>
		IObservableCollection<IVisuUserAccessItemViewModel> VisuAccessItemsView { get; }

		/// <summary>
		/// Gets the count of visible functions.
		/// </summary>
		/// <value>
		/// The count of visible functions.
		/// </value>
		int FunctionsVisible { get; }

		/// <summary>
		/// Gets the count of all functions.
		/// </summary>
		/// <value>
		/// The count of all functions.
		/// </value>
		int FunctionsTotal { get; }
	}
}

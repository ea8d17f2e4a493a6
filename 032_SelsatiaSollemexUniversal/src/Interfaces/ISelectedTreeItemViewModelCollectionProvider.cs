namespace Selsatia.Sollemex.Universal.Interfaces
{
	using System.Collections.ObjectModel;
	using ViewModels;

	/// <summary>
	/// Empowers a class to provide a collection of selected tree item view models.
	/// </summary>
	public interface ISelectedTreeItemViewModelCollectionProvider
	{
		/// <summary>
		/// A IViewModel collection of selected trees and table view items.
		/// </summary>
		ObservableCollection<IViewModel> SelectedItems { get; }
	}
}

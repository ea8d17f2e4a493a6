using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Base interface for buildingTileContainer
	/// </summary>
	public interface IBuildingTileContainerViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Selected <see cref="IViewModel"></see>
		/// </summary>
		ObservableCollection<IViewModel> SelectedBuildingTypes { get; }

		/// <summary>
		/// Command to add a new building. Parameter -> CreateBuildingModel.
		/// </summary>
		ICommand CreateBuildingCommand { get; }

		/// <summary>
		/// Command to add a new building. Parameter -> IBuildingViewModel.
		/// </summary>
		ICommand CreateBuildingWithEnterOrDoubleClickCommand { get; }

		/// <summary>
		/// Enumeration of <see cref="ILocationViewModelTemplate"/> containing a library for available buildings
		/// </summary>

		IEnumerable<ILocationViewModelTemplate> StandardTemplates { get; }

		/// <summary>
		/// The advanced templates to show in the library
		/// </summary>
		IEnumerable<ILocationViewModelTemplate> AdvancedTemplates { get; }

		/// <summary>
		/// The currently selected <see cref="ILocationViewModelTemplate"/>
		/// </summary>
		ILocationViewModelTemplate SelectedLibraryItem { get; set; }

		/// <summary>
		/// Contains the expanded state of the building library
		/// </summary>
		bool IsExpanded { get; set; }

		/// <summary>
		/// Removes the ghost building from view and containing collection.
		/// </summary>
		ICommand RemoveGhostCommand { get; }

		/// <summary>
		/// Gets the building zoom view model.
		/// </summary>
		IBuildingZoomViewModel BuildingZoomViewModel { get; }
	}
}

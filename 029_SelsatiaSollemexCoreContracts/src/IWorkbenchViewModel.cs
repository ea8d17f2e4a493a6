/*
 * View model for the start workbench and a weak event listener. It holds project and command tiles
 * in observable collections, sort options with the selected option, the selected tile, and an
 * emptiness flag. It offers operations to create and delete projects and to handle startup project
 * information.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IWorkbenchViewModel : IWeakEventListener
	{
		SelsatiaObservableCollection<IWorkbenchItemViewModelBase> ProjectTiles { get; }

		SelsatiaObservableCollection<IWorkbenchItemViewModelBase> CommandTiles { get; }

		ICommand ImportProjectCommand { get; }

		ObservableCollection<IProjectSortItem> SortItems { get; }
		string HelpChapter { get; }

		IProjectSortItem SelectedSortItem { get; set; }

		IWorkbenchItemViewModelBase SelectedWorkbenchItem { get; set; }

		bool ProjectCollectionIsEmpty { get; set; }

		/// <summary>
		/// Boolean check that pairs with the ShowCreateNewProject call below.
		/// </summary>
		bool CanShowCreateNewProject();
		void ShowCreateNewProject();
		void HandleStartUpInformation(IObvobexStartUpProject openProject);
		void DeleteProjectHandler();
	}
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

using JetBrains.Annotations;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Defines methods for the building sidebar.
	/// </summary>
	public interface IBuildingSideBarViewModel : INotifyPropertyChanged, IDataErrorInfo, INotifyActionPerformed
	{
		/// <inheritdoc cref="BuildingSideBarViewModel.Name"/>
		string Name { get; set; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SelectedItems"/>
		ObservableCollection<IViewModel> SelectedItems { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.ShowSidebar"/>
		bool ShowSidebar { get; set; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SelectedSubType"/>
		TypedElementSubTypeEnum? SelectedSubType { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.NewAddedIdObject"/>
		IIdObject NewAddedIdObject { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SaveEntityNameCommand"/>
		ICommand SaveEntityNameCommand { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SaveLogicalNameCommand"/>
		ICommand SaveLogicalNameCommand { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SaveVisualizationTypeCommand"/>
		ICommand SaveVisualizationTypeCommand { get; }

		/// <inheritdoc cref="BuildingSideBarViewModel.SelectedVisualizationElement"/>
		IVisualizationElement SelectedVisualizationElement { get; set; }

		/// <inheritdoc cref="BuildingSideBarViewModel.RefreshSideBarValues"/>
		void RefreshSideBarValues([CanBeNull] ICollection<IViewModel> selectedItems);
	}
}

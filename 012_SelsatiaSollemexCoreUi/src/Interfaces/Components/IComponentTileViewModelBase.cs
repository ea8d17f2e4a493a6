using System.ComponentModel;
using System.Windows;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

using Prism.Interactivity.InteractionRequest;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Components
{
	/// <summary>
	/// Defines methods for the component tile.
	/// </summary>
	/// <seealso cref="Universal.Interfaces.Helper.IStructureItem" />
	/// <seealso cref="Universal.Interfaces.IPositionable" />
	/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
	public interface IComponentTileViewModelBase<T> : IStructureItem, IPositionable, INotifyPropertyChanged, INotifyActionPerformed, IDragDropInfo, IDragSource, IViewModel
		where T: class, IServiceObject
	{
		/// <summary>
		/// Gets the building part delete confirmation request.
		/// </summary>
		/// <value>The building part delete confirmation request.</value>
		InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }

		/// <summary>
		/// Gets the selected SecurityArea.
		/// </summary>
		/// <value>The selected SecurityArea.</value>
		object SelectedSecurityArea { get; }

		/// <summary>
		/// Gets the show security
		/// </summary>
		/// <value>The show security</value>
		Visibility ShowSecurity { get; }

		/// <summary>
		/// Gets the model of the current view model.
		/// </summary>
		T Model { get; }
	}
}

using System.ComponentModel;
using System.Windows;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Channels
{
	/// <summary>
	/// Defines methods for the channel tile.
	/// </summary>
	/// <seealso cref="Universal.Interfaces.Helper.IStructureItem" />
	/// <seealso cref="Universal.Interfaces.IPositionable" />
	/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
	public interface IChannelTileViewModel : IStructureItem, IPositionable, INotifyPropertyChanged, INotifyActionPerformed, IViewModel
	{
		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>The model.</value>
		IChannelModel Model { get; }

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
	}
}

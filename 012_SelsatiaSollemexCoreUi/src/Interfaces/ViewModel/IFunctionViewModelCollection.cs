using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Collection of funtion viewmodels.
	/// </summary>
	/// <seealso cref="Selsatia.Sollemex.Universal.Collections.IObservableCollection" />
	public interface IFunctionViewModelCollection : IObservableCollection, IViewModelCollection<IFunctionTileViewModel>
	{
		/// <summary>
		/// Gets the channel section id.
		/// </summary>
		/// <value>The channel section id.</value>
		IIdObject Id { get; }
	}
}

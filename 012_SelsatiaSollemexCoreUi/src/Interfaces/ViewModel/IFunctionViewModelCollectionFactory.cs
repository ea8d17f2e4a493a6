using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
	/// <summary>
	/// Creates a collection viewmodels of a given type of channelviewmodels
	/// </summary>
	/// <seealso cref="IViewModelCollectionFactory{T,TViewModel}" />
	public interface IFunctionViewModelCollectionFactory : IViewModelCollectionFactory<IChannelViewModel, IFunctionTileViewModel>
	{
		/// <summary>
		/// Creates the specified channel models.
		/// </summary>
		/// <param name="channelModels">The channel models.</param>
		/// <returns>IFunctionViewModelCollection.</returns>
		IFunctionViewModelCollection Create(IServiceObjectReadOnlyCollection channelModels);

		/// <summary>
		/// Creates the specified channel models.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the t view model.</typeparam>
		/// <param name="channelModels">The channel models.</param>
		/// <returns>IFunctionViewModelCollection.</returns>
		IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModels) where TViewModel: IViewModel;
	}
}

using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     Factory for creating a collection of <see cref="IChannelViewViewModel"/>
    /// </summary>
    public interface IChannelViewViewModelCollectionFactory
    {
        /// <summary>
        ///     Provides the method to create a collection of <see cref="IChannelViewViewModel"/> out of a repository.
        /// </summary>
        /// <param name="channelModels"> The Device Dynamic Repository containing the object that should be loaded into the collection</param>
        /// <returns>View model for the dynamic collection</returns>
        IChannelViewViewModelCollection Create(IServiceObjectReadOnlyCollection channelModels);

        /// <summary>
        /// Creates a collection for a defined ViewModel
        /// </summary>
        /// <typeparam name="TViewModel">Type of ViewModel</typeparam>
        /// <param name="channelModels"> The Device Dynamic Repository containing the object that should be loaded into the collection</param>
        /// <returns>Collection of defined ViewModels</returns>
        IViewModelCollection<TViewModel> Create<TViewModel>(IServiceObjectReadOnlyCollection channelModels) where TViewModel : IViewModel;
    }
}

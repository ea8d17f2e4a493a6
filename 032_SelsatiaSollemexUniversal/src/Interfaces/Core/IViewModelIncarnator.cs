using Prism.Regions;

namespace Selsatia.Sollemex.Universal.Interfaces.Core
{
    /// <summary>
    /// Creates the view model of a view when the region navigates to it.
    /// </summary>
    public interface IViewModelIncarnator : INavigationAware
    {
    }

    /// <summary>
    /// Incarnator whose view model the view binds to.
    /// </summary>
    public interface IViewModelIncarnator<out TViewModel> : IViewModelIncarnator
    {
        TViewModel ViewModel { get; }
    }

    /// <summary>
    /// Incarnator that creates the view model for a model.
    /// </summary>
    public interface IViewModelIncarnator<out TViewModel, TModel> : IViewModelIncarnator<TViewModel>
    {
    }
}

/*
 * Maps an observable collection of page models to an observable collection of page view models
 * through a single Create method.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    using Selsatia.Sollemex.Universal.Collections;
    using Sollemex.LogicModule.Editor.ViewModels;

    public interface ILogicPageViewModelCollectionFactory
    {
        IObservableCollection<ILogicPageViewModel> Create(IObservableCollection<LogicPageModel> models);
    }
}

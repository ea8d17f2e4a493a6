/*
 * Builds an observable collection of logic page view models that mirrors an observable collection
 * of LogicPageModel objects. Create wraps the models in a ViewModelCollection that uses the
 * injected creator to produce view models. It then attaches a CollectionObserver given the same
 * models, the new collection, the creator and the weak event manager provider. The factory holds
 * only its two injected dependencies.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Sollemex.LogicModule.Editor.ViewModels;
using CollectionObserver = Selsatia.Sollemex.Core.Contracts.CollectionObserver<Sollemex.LogicModule.Editor.Models.LogicPageModel, Sollemex.LogicModule.Editor.ViewModels.ILogicPageViewModel>;
using ViewModelCollection = Selsatia.Sollemex.Core.Contracts.ViewModelCollection<Sollemex.LogicModule.Editor.Models.LogicPageModel, Sollemex.LogicModule.Editor.ViewModels.ILogicPageViewModel>;

namespace Sollemex.LogicModule.Editor.Models
{
    internal class LogicPageViewModelCollectionFactory : ILogicPageViewModelCollectionFactory
    {
        #region members
        private readonly IViewModelCreator<LogicPageModel, ILogicPageViewModel> creator;
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider;
        #endregion

        #region construction and initialization
        public LogicPageViewModelCollectionFactory(
            IViewModelCreator<LogicPageModel, ILogicPageViewModel> creator,
            IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
            this.weakCollectionChangeEventManagerProvider = weakCollectionChangeEventManagerProvider;
        }
        #endregion

        #region ILogicPageViewModelCollectionFactory Members
        public IObservableCollection<ILogicPageViewModel> Create(IObservableCollection<LogicPageModel> models)
        {
            var viewModels = new ViewModelCollection(models, this.creator);

            // The observer is built after the collection because it takes that collection as a
            // constructor argument.
            viewModels.SetObserver(new CollectionObserver(models, viewModels, this.creator, this.weakCollectionChangeEventManagerProvider));

            return viewModels;
        }
        #endregion
    }
}

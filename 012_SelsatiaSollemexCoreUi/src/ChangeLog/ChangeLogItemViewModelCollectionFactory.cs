/*
 * Builds a change-log view-model collection tied to an observable model collection. The generic
 * factory first resolves the collection, passing the models as its IEnumerable constructor
 * argument. It then resolves a collection observer whose source is the same models' change
 * notifications and whose target is the new collection, and hands the observer to the collection
 * before returning it.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    public class ChangeLogItemViewModelCollectionFactory : IChangeLogItemViewModelCollectionFactory
    {
        private readonly IGenericFactory genericFactory;

        public ChangeLogItemViewModelCollectionFactory(IGenericFactory genericFactory)
        {
            this.genericFactory = genericFactory;
        }

        public IChangeLogItemViewModelCollection Create(IObservableCollection<IChangeLogItemModel> models)
        {
            var viewModelCollection = this.genericFactory.Create<IChangeLogItemViewModelCollection>(new TypedParameter(typeof(IEnumerable<IChangeLogItemModel>), models));

            var collectionObserver = this.genericFactory.Create<ICollectionObserver>(new TypedParameter(typeof(INotifyCollectionChanged), models),
                                     new TypedParameter(typeof(ICollection<IChangeLogItemViewModel>), viewModelCollection));

            // The observer can only be created after the collection exists, because the collection
            // itself is the observer's target.
            viewModelCollection.SetObserver(collectionObserver);

            return viewModelCollection;
        }        
    }
}

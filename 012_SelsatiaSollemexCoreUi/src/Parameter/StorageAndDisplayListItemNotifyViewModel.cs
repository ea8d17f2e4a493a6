/*
 * List item that pairs a fixed storage value with display text recomputed from an observed model
 * through the update delegate. The observer is built from the model instance and a property
 * expression and registered against this item. Index stays settable after construction.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    public class StorageAndDisplayListItemNotifyViewModel<TModel> : NotifyBindableBase
        where TModel : class, INotifyPropertyChanged
    {
        public int Index { get; set; }

        public string StorageValue { get; }

        public string DisplayValue
        {
            get => Get<string>();
            // Only the observer callback writes DisplayValue, through the base class's Set.
            private set => Set(value);
        }

        public StorageAndDisplayListItemNotifyViewModel(TModel observedInstance,
                                                Expression<Func<object>> propertyNameExpression,
                                                Func<TModel, string> update,
                                                int index, string storageValue)
        {
            Index = index;
            StorageValue = storageValue;

            // DisplayValue starts from the current model and is updated whenever the observed
            // property raises a change.
            PropertyObserverFactory.CreateStatic(observedInstance, propertyNameExpression,
                    (TModel model) => { DisplayValue = update(model); }, true).Register(this);
        }
    }
}

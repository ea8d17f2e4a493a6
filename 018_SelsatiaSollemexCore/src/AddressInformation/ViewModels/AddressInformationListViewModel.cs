/*
 * Wraps a collection of view models in a WPF ListCollectionView that filters by a search string.
 * The view is taken lazily from the CollectionViewSource default view and is reconfigured on every
 * read of AddressInformationListCollectionView. FilterCollection therefore only stores the text
 * and raises a change notification, and the binding's re-read applies or clears the filter.
 * Subclasses can register live-filtering properties once the view exists.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Data;
using Selsatia.Sollemex.Core.AddressInformation.Interfaces;
using Selsatia.Sollemex.Core.Helper;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.Core.AddressInformation.ViewModels
{
    public class AddressInformationListViewModel<T> : BindableBase, IAddressInformationListViewModel where T : IViewModel
    {
        /// <summary>
        /// Created on the first configuration and reused afterwards; stays null while the default
        /// view is not a ListCollectionView.
        /// </summary>
        private ListCollectionView collectionView;
        /// <summary>
        /// Empty means no filter; see ConfigureListCollectionView.
        /// </summary>
        private string filter = string.Empty;
        private IViewModelCollection<T> viewModelCollection;

        public IViewModelCollection<T> AddressinformationViewModelCollection
        {
            get { return viewModelCollection; }
            protected set
            {
                viewModelCollection = value;
                this.RaisePropertyChanged(() => AddressinformationViewModelCollection);
                // Also announces the view property so bindings re-read it, which runs
                // ConfigureListCollectionView.
                this.RaisePropertyChanged(() => AddressInformationListCollectionView);
            }
        }

        public ListCollectionView AddressInformationListCollectionView
        {
            get
            {
                // Reading has side effects: the view is created if needed and its Filter is reset
                // from the current filter text.
                ConfigureListCollectionView();
                return collectionView;
            }
        }

        /// <summary>
        /// Checks if possible to add live filtering property
        /// <remarks>If no live filters were added to collection view and collection is not null then returns true</remarks>
        /// </summary>
        public bool PossibleAddFilterOnListCollectionView()
        {
            // Checked first so no default view is requested for a null collection.
            if (AddressinformationViewModelCollection == null)
                return false;

            ConfigureListCollectionView();

            // True only for an existing view with no live-filtering properties registered yet.
            return collectionView != null && collectionView.LiveFilteringProperties.Count == 0;
        }

        public void FilterCollection(string filterString)
        {
            filter = filterString;
            this.RaisePropertyChanged(() => AddressInformationListCollectionView);
        }

        protected void AddLiveFilteringProperty(Expression<Func<object>> propertyStringFunc)
        {
            var propertyString = PropertyNameResolver.GetPropertyName(propertyStringFunc);

            AddLiveFilteringProperty(propertyString);
        }

        protected void AddLiveFilteringProperty(string propertyString)
        {
            // Registration is skipped until the view exists, so call this after the view has been
            // read or after PossibleAddFilterOnListCollectionView returned true.
            if (collectionView == null)
                return;

            // The Contains check keeps each property name in the list only once.
            if (!collectionView.LiveFilteringProperties.Contains(propertyString))
                collectionView.LiveFilteringProperties.Add(propertyString);
        }

        private void ConfigureListCollectionView()
        {
            if (collectionView == null)
                collectionView = CollectionViewSource.GetDefaultView(AddressinformationViewModelCollection) as ListCollectionView;

            if (collectionView != null)
            {
                // Live filtering lets the view re-evaluate an item when one of its registered
                // properties changes, without a manual refresh.
                if (!collectionView.IsLiveFiltering.GetValueOrDefault(false))
                    collectionView.IsLiveFiltering = true;

                // Example: FilterCollection("") sets Filter to null and every item shows;
                // FilterCollection("abc") installs FilterMethod, which keeps only items whose
                // Matches("abc") returns true.
                if (string.IsNullOrEmpty(filter))
                    collectionView.Filter = null;
                else
                    collectionView.Filter = FilterMethod;
            }
        }

        private bool FilterMethod(object predicateObject)
        {

            if (predicateObject == null)
                return false;

            // While a filter is active, items that do not implement IAddressInformationViewModel
            // are always hidden.
            var filterViewModel = predicateObject as IAddressInformationViewModel;
            return filterViewModel != null && filterViewModel.Matches(filter);
        }
    }
}

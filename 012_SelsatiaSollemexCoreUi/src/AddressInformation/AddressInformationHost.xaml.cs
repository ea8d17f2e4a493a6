/*
 * Shows the address information lists under one search box and disables the host while online
 * monitoring is active. Services come from the service locator, a property observer reports
 * changes of the monitoring collection, and a project close event clears the search text. The
 * search handler passes the text to each list's view model. That view model turns the text into a
 * filter on a cached ListCollectionView and applies it again whenever its view property is read.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.AddressInformation;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Ui.AddressInformation
{
    /// <summary>
    /// Interaktionslogik für AddressInformationHost.xaml
    /// </summary>
    public partial class AddressInformationHost : UserControl, IWeakEventListenerHost
    {
        private readonly IDataPointOnlineMonitoringInformation onlineMonitoringInformation;

        public AddressInformationHost(IRegionResetter regionResetter, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            var componentContext = ServiceLocator.Current.GetInstance<IComponentContext>();

            onlineMonitoringInformation = componentContext.Resolve<IDataPointOnlineMonitoringInformation>();
            var observer = componentContext.Resolve<IPropertyObserverFactory>();

            // Created before Register(this) receives this host, so the collection exists at
            // registration.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            // Runs on each Monitoring change: two entries make Any() true and disable the host,
            // and an empty collection enables it again.
            observer.Create(onlineMonitoringInformation, () => onlineMonitoringInformation.Monitoring, (IDataPointOnlineMonitoringInformation m) =>
            {
                Dispatch.Action(() =>
                {
                    IsEnabled = !m.Monitoring.Any();
                }, DispatcherPriority.Normal, true);
            }).Register(this);

            regionResetter.AddUndisposableControl(this);

            // On project close the search box is emptied, also through the dispatcher.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe((SelsatiaEventArgs _) =>
                Dispatch.Action(OnCloseProject, DispatcherPriority.Normal, true));
        }

        #region IWeakEventListenerHost

        public WeakEventListenerCollection WeakEventListenerCollection { get; private set; }

        #endregion IWeakEventListenerHost

        private void SearchTextBoxEventhandler(object sender, RoutedEventArgs e)
        {
            foreach (var item in ItemsControlAddressInformations.Items)
            {
                // Hard cast: each item must be a UserControl or an InvalidCastException stops the
                // loop, and a DataContext that is not a list view model is skipped.
                var userControl = (UserControl)item;

                var viewModel = userControl.DataContext as IAddressInformationListViewModel;
                viewModel?.FilterCollection(SearchTextBoxFilter.Text);
            }
        }

        private void OnCloseProject()
        {
            SearchTextBoxFilter.Text = string.Empty;
        }
    }

    public class AddressInformationListViewModel<T> : NotifyBindableBase, IAddressInformationListViewModel where T : IViewModel
    {
        private System.Windows.Data.ListCollectionView collectionView;
        private IViewModelCollection<T> viewModelCollection;
        private string filter = string.Empty;

        public IViewModelCollection<T> AddressinformationViewModelCollection
        {
            get
            {
                return viewModelCollection;
            }
            protected set
            {
                viewModelCollection = value;
                RaisePropertyChanged(nameof(AddressinformationViewModelCollection));

                // Also announces the view property, so bindings read it again and its getter
                // reapplies the filter.
                NotifyPropertyChangedExtensions.RaisePropertyChanged(this, () => AddressInformationListCollectionView, RaisePropertyChanged);
            }
        }

        public System.Windows.Data.ListCollectionView AddressInformationListCollectionView
        {
            get
            {
                // Each read reapplies the current filter, so FilterCollection only has to raise a
                // change here.
                ConfigureListCollectionView();
                return collectionView;
            }
        }

        public override void Dispose()
        {
            if (AddressinformationViewModelCollection != null)
            {
                AddressinformationViewModelCollection.Clear();
            }

            viewModelCollection = null;
            collectionView = null;

            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        public bool PossibleAddFilterOnListCollectionView()
        {
            // True only when the collection has a ListCollectionView with no live filtering
            // properties yet: zero properties gives true, and after
            // AddLiveFilteringProperty("Name") it gives false.
            if (AddressinformationViewModelCollection == null) return false;

            ConfigureListCollectionView();

            if (collectionView == null) return false;

            if (collectionView.LiveFilteringProperties.Count == 0) return true;

            return false;
        }

        public void FilterCollection(string filterString)
        {
            // Takes effect on the next read of AddressInformationListCollectionView, which the
            // change notification prompts.
            filter = filterString;

            NotifyPropertyChangedExtensions.RaisePropertyChanged(this, () => AddressInformationListCollectionView, RaisePropertyChanged);
        }

        protected void AddLiveFilteringProperty(string propertyString)
        {
            // Does nothing until the view has been obtained, and a name already present is not
            // added twice.
            if (collectionView == null) return;

            if (!collectionView.LiveFilteringProperties.Contains(propertyString))
            {
                collectionView.LiveFilteringProperties.Add(propertyString);
            }
        }

        private void ConfigureListCollectionView()
        {
            if (collectionView == null && AddressinformationViewModelCollection != null)
            {
                // The as cast leaves the field null when the default view is not a
                // ListCollectionView, and the next call tries again.
                collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(AddressinformationViewModelCollection) as System.Windows.Data.ListCollectionView;
            }

            if (collectionView != null)
            {
                // IsLiveFiltering is a nullable bool, so != true also covers null.
                if (collectionView.IsLiveFiltering != true) collectionView.IsLiveFiltering = true;

                // An empty or null filter clears Filter so every item shows, and assigning Filter
                // refreshes the view.
                if (string.IsNullOrEmpty(filter))
                {
                    collectionView.Filter = null;
                }
                else
                {
                    collectionView.Filter = new Predicate<object>(FilterMethod);
                }
            }
        }

        private bool FilterMethod(object predicateObject)
        {
            var viewModel = predicateObject as IAddressInformationViewModel;

            // Items that are not address information view models are hidden, and the others show
            // when Matches accepts the stored filter.
            return viewModel != null && viewModel.Matches(filter);
        }
    }
}

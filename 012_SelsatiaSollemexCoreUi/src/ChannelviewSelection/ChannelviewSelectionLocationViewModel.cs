/*
 * Tree node for a location in the channelview selection tree. It cannot be selected and starts
 * expanded. Two providers, each set up with this model at the next tree level, supply child
 * locations and channelviews. Items joins both collections into one aggregated collection, whose
 * default view sorts by SmartIndex and shows only visible children. IsVisible becomes "any child
 * visible" at setup and whenever a watched child's IsVisible changes, and an added visible child
 * also turns it on. Display name, icon id and smart index follow the model through property
 * observers.
 */
namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Items;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <summary>
    /// Represents the location containing other locations, function rooms or channelviews.
    /// </summary>
    public class ChannelviewSelectionLocationViewModel : NotifyBindableBase, IChannelviewSelectionLocationViewModel
    {
        private readonly IChannelviewSelectionLocationProvider channelviewSelectionLocationProvider;

        private readonly IChannelviewSelectionChannelviewProvider channelviewSelectionChannelviewProvider;

        public ChannelviewSelectionLocationViewModel(
            ILocationModel locationModel,
            int treeLevel,
            IChannelviewSelectionLocationProvider channelviewSelectionLocationProvider,
            IChannelviewSelectionChannelviewProvider channelviewSelectionChannelviewProvider)
        {
            this.channelviewSelectionLocationProvider = channelviewSelectionLocationProvider;
            this.channelviewSelectionChannelviewProvider = channelviewSelectionChannelviewProvider;

            // Location nodes are grouping entries: they cannot be selected and start expanded.
            this.IsSelectable = false;
            this.IsTreeItemExpanderExpanded = true;
            this.Model = locationModel;
            this.TreeLevel = treeLevel;

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.EntityName, _ => this.DisplayName = this.Model.EntityName, true).Register(this);
            // IconId is a plain auto-property, so copying the model's value raises no property
            // change for this node.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.IconId, _ => this.IconId = this.Model.IconId, true).Register(this);
            // On each model SmartIndex change, a new SmartIndex is built that reads the model's
            // current value. Its setter lambda is empty, so writing the index through this node
            // leaves the model unchanged.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.SmartIndex, _ => this.SmartIndex = new SmartIndex(() => this.Model.SmartIndex, index => { }), true).Register(this);

            // Runs last because the providers are set up with Model and TreeLevel, which are
            // assigned above.
            this.Setup();
        }

        /// <inheritdoc />
        public string DisplayName
        {
            get
            {
                return this.Get<string>("DisplayName");
            }

            private set
            {
                this.Set(value, "DisplayName");
            }
        }

        /// <inheritdoc />
        public string IconId { get; private set; }

        /// <inheritdoc />
        public ISmartIndex SmartIndex
        {
            get
            {
                return this.Get<ISmartIndex>("SmartIndex");
            }

            private set
            {
                this.Set(value, "SmartIndex");
            }
        }

        /// <inheritdoc />
        public int TreeLevel { get; private set; }

        /// <inheritdoc />
        public bool IsVisible
        {
            get
            {
                return this.Get<bool>("IsVisible");
            }

            private set
            {
                this.Set(value, "IsVisible");
            }
        }

        /// <inheritdoc />
        public bool IsTreeItemSelected
        {
            get
            {
                return this.Get<bool>("IsTreeItemSelected");
            }

            set
            {
                this.Set(value, "IsTreeItemSelected");
            }
        }

        /// <inheritdoc />
        public bool IsTreeItemExpanderExpanded
        {
            get
            {
                return this.Get<bool>("IsTreeItemExpanderExpanded");
            }

            set
            {
                this.Set(value, "IsTreeItemExpanderExpanded");
            }
        }

        /// <inheritdoc />
        public bool IsSelectable { get; }

        /// <inheritdoc />
        public IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; private set; }

        public ILocationModel Model { get; }

        /// <summary>
        /// Sets up all channelviews and locations, configures filter and subscribes to <see cref="INotifyPropertyChanged"/> of
        /// children for updating channelviews visibility.
        /// </summary>
        private void Setup()
        {
            // Location children come before channelview children in the aggregated collection.
            // Setup watches visibility and configures the view before computing its own visibility
            // for the first time.
            this.Items = this.CreateAggregatedItemsCollection(this.SetupLocations(), this.SetupFunctions());
            // Only the children present now are watched here; OnItemsUpdate adds the watchers for
            // children added later.
            this.ObserveItemVisibility(this.Items);
            this.SetSortingAndFilter();
            this.UpdateProperties();
        }

        private AggregatedObservableCollection<IChannelviewSelectionItemViewModel> CreateAggregatedItemsCollection(
            params IObservableCollection<IChannelviewSelectionItemViewModel>[] collections)
        {
            return new AggregatedObservableCollection<IChannelviewSelectionItemViewModel>(collections);
        }

        private IObservableCollection<IChannelviewSelectionItemViewModel> SetupLocations()
        {
            // Children sit one level deeper, so a node at level 0 has children at level 1.
            this.channelviewSelectionLocationProvider.Setup(this.Model, this.TreeLevel + 1);

            var collection = this.channelviewSelectionLocationProvider.Items;
            // Changes to the location collection go to OnItemsUpdate, so added child locations get
            // watched.
            new CollectionObserverFactory().Observe(collection).OnChangeDo(this.OnItemsUpdate).Register(this);
            return collection;
        }

        private IObservableCollection<IChannelviewSelectionItemViewModel> SetupFunctions()
        {
            this.channelviewSelectionChannelviewProvider.Setup(this.Model, this.TreeLevel + 1);

            var collection = this.channelviewSelectionChannelviewProvider.Items;
            new CollectionObserverFactory().Observe(collection).OnChangeDo(this.OnItemsUpdate).Register(this);
            return collection;
        }

        private void ObserveItemVisibility(IEnumerable<IChannelviewSelectionItemViewModel> items)
        {
            foreach (var itemViewModel in items)
            {
                var item = itemViewModel;
                // Each watcher captures its own item, and any change to that item's IsVisible
                // recomputes this node's visibility.
                PropertyObserverFactory.CreateStatic(item, () => item.IsVisible, _ => this.UpdateProperties(), false).Register(this);
            }
        }

        private void OnItemsUpdate(NotifyCollectionChangedEventArgs args)
        {
            // Only additions are handled; other collection actions change nothing in this method.
            if (args.Action.Equals(NotifyCollectionChangedAction.Add))
            {
                var items = args.NewItems.OfType<IChannelviewSelectionItemViewModel>();
                if (items != null)
                {
                    this.ObserveItemVisibility(items);

                    // This can only switch the node on: a hidden node that gains a visible child
                    // becomes visible.
                    if (!this.IsVisible && items.Any(item => item.IsVisible))
                    {
                        this.IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Configures sorting and filtering for <see cref="INotifyPropertyChanged"/> of channelviews.
        /// </summary>
        private void SetSortingAndFilter()
        {
            // Sorting and filtering apply only when the default view is a ListCollectionView; any
            // other view stays unsorted and unfiltered.
            if (CollectionViewSource.GetDefaultView(this.Items) is ListCollectionView collectionView)
            {
                collectionView.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
                // An entry that is not a selection item, or is invisible, is filtered out.
                collectionView.Filter = item => (item as IChannelviewSelectionItemViewModel)?.IsVisible ?? false;
                // Live filtering on IsVisible makes a child that hides or shows itself leave or
                // join the view without a manual refresh.
                collectionView.IsLiveFiltering = true;
                collectionView.LiveFilteringProperties.Add("IsVisible");
            }
        }

        private void UpdateProperties()
        {
            // update own visiblity
            var isVisible = this.Items.Any(item => item.IsVisible);
            // Writes only when the value differs.
            if (isVisible != this.IsVisible)
            {
                this.IsVisible = isVisible;
            }
        }
    }
}

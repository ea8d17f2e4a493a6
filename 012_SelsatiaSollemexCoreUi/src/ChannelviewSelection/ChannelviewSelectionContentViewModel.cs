/*
 * Builds one flat list of item view models by aggregating the location provider's items with the
 * channel-mapping provider's items. A default collection view sorts that list by SmartIndex and
 * then DisplayName, and hides items that are not visible. Typing filter text writes a new context,
 * which the items observe to recompute their own visibility. When a project is closed, both
 * providers are dissolved, and the next context change rebuilds them. Scroll-into-view resolves
 * the provider's stored target to a visible item, first by the target id and then by the target's
 * location.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class ChannelviewSelectionContentViewModel : NotifyBindableBase, IChannelviewSelectionContentViewModel
    {
        private readonly IBuildingFactory buildingFactory;
        private readonly IChannelviewSelectionContextProvider channelviewSelectionContextProvider;
        private readonly IVisibleScrollTargetFinder visibleScrollTargetFinder;
        private readonly IScrollIntoViewEntityProvider scrollIntoViewEntityProvider;
        private readonly IChannelviewSelectionLocationProvider channelviewSelectionLocationProvider;
        private readonly IChannelviewSelectionChannelMappingProvider channelviewSelectionChannelMappingProviderProvider;
        /// <summary>
        /// Set by Setup and cleared by Reset; UpdateOnContextChanged uses it to rebuild lazily.
        /// </summary>
        private bool isInitialized;

        public ChannelviewSelectionContentViewModel(IBuildingFactory buildingFactory, IChannelviewSelectionContextProvider channelviewSelectionContextProvider, IScrollIntoViewEntityProvider scrollIntoViewEntityProvider, IVisibleScrollTargetFinder visibleScrollTargetFinder, IChannelviewSelectionLocationProvider channelviewSelectionLocationProvider, IChannelviewSelectionChannelMappingProvider channelviewSelectionChannelMappingProviderProvider, IEventAggregator eventAggregator)
        {
            this.buildingFactory = buildingFactory;
            this.channelviewSelectionContextProvider = channelviewSelectionContextProvider;
            this.scrollIntoViewEntityProvider = scrollIntoViewEntityProvider;
            this.visibleScrollTargetFinder = visibleScrollTargetFinder;
            this.channelviewSelectionLocationProvider = channelviewSelectionLocationProvider;
            this.channelviewSelectionChannelMappingProviderProvider = channelviewSelectionChannelMappingProviderProvider;

            Setup();

            PropertyObserverFactory.CreateStatic(this.channelviewSelectionContextProvider, () => this.channelviewSelectionContextProvider.CurrentContext,
                _ => UpdateOnContextChanged(), false)
                .Register(this);

            // If GetEvent returns null, no subscription is made and closing a project does not
            // reset this view model.
            eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => Reset());
        }

        public string FilterText
        {
            get => Get<string>();
            set
            {
                // The new value must be stored before UpdateConsumerWithFilter, because that
                // method reads FilterText back to build the context.
                Set(value);
                UpdateConsumerWithFilter();
            }
        }

        public IChannelviewSelectionItemViewModel ScrollIntoViewElement
        {
            get => Get<IChannelviewSelectionItemViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// This is true only when a context exists and it holds at least one connectable
        /// channelview.
        /// </summary>
        public bool ChannelviewsAvailable => this.channelviewSelectionContextProvider.CurrentContext?.ConnectableChannelviews?.Any() == true;

        /// <summary>
        /// The message is chosen in three cases. With no SlotChannelModel it is the no-operation
        /// message. With a model but no connectable channelviews it is the no-consumer message.
        /// Otherwise it is empty.
        /// </summary>
        public string NoChannelviewsMessage => this.channelviewSelectionContextProvider.CurrentContext?.SlotChannelModel is not null ? this.channelviewSelectionContextProvider.CurrentContext?.ConnectableChannelviews?.Any() == true ? string.Empty : Selsatia.Sollemex.Resources.Resources.ChannelviewSelectionNoConsumerAvailableMessage : Selsatia.Sollemex.Resources.Resources.ChannelviewSelectionNoOperationSelectedMessage;

        public IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; protected set; }

        public ILocationModel Model { get; private set; }

        public void UpdateScrollIntoView()
        {
            var currentContext = this.channelviewSelectionContextProvider.CurrentContext;
            // The target is looked up by the slot host id and slot model, the same host id that
            // ChangeConnection in the selectable base records after connecting or disconnecting.
            var binding = this.scrollIntoViewEntityProvider.GetTarget(currentContext.SlotHost?.Id, currentContext.SlotModel);
            ScrollIntoViewElement = this.FindScrollIntoViewElement(binding);
        }

        private void Setup()
        {
            // Setup also re-runs after Reset, replacing Items with a new aggregate over the
            // freshly set-up providers.
            this.Items = this.CreateAggregatedItemsCollection(this.SetupLocations(), this.SetupChannelMappings());
            this.SetSortingAndFilter();
            // The notification is needed because Items may be a new instance, and bindings to the
            // old one would otherwise stay stale.
            RaisePropertyChanged(nameof(this.Items));
            isInitialized = true;
        }

        private void SetSortingAndFilter()
        {
            // Sorting and filtering apply only when the default view is a ListCollectionView;
            // otherwise the list is shown unsorted and unfiltered.
            if (CollectionViewSource.GetDefaultView(this.Items) is ListCollectionView view)
            {
                view.SortDescriptions.Add(new SortDescription(nameof(ChannelviewSelectionSelectableBase.SmartIndex), ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription(nameof(ChannelviewSelectionSelectableBase.DisplayName), ListSortDirection.Ascending));
                // Items that do not implement the item view model interface are hidden.
                view.Filter = item => (item as IChannelviewSelectionItemViewModel)?.IsVisible ?? false;
                // Live filtering re-evaluates an item when its IsVisible changes, so the list
                // updates as items recompute visibility without refreshing the view.
                view.IsLiveFiltering = true;
                view.LiveFilteringProperties.Add(nameof(ChannelviewSelectionSelectableBase.IsVisible));
            }
        }

        private AggregatedObservableCollection<IChannelviewSelectionItemViewModel> CreateAggregatedItemsCollection(params IObservableCollection<IChannelviewSelectionItemViewModel>[] collections) => new AggregatedObservableCollection<IChannelviewSelectionItemViewModel>(collections);

        private IObservableCollection<IChannelviewSelectionItemViewModel> SetupLocations()
        {
            this.Model = this.buildingFactory.GetEntryPoint();
            // The entry point itself is not shown: its children form the top level, as the channel mappings do.
            this.channelviewSelectionLocationProvider.Setup(Model, 0);
            return this.channelviewSelectionLocationProvider.Items;
        }

        private IObservableCollection<IChannelviewSelectionItemViewModel> SetupChannelMappings()
        {
            this.channelviewSelectionChannelMappingProviderProvider.Setup();
            return this.channelviewSelectionChannelMappingProviderProvider.Items;
        }

        private void UpdateConsumerWithFilter()
        {
            var current = this.channelviewSelectionContextProvider.CurrentContext;
            // Replacing the context with the same context plus new filter text raises the
            // CurrentContext change. Every item and this view model observe that change.
            this.channelviewSelectionContextProvider.SetContext(current, FilterText);
        }

        private void Reset()
        {
            // Items keeps pointing at the old aggregate until the next context change triggers
            // Setup.
            this.channelviewSelectionLocationProvider.Dissolve();
            this.channelviewSelectionChannelMappingProviderProvider.Dissolve();
            isInitialized = false;
        }

        private void UpdateOnContextChanged()
        {
            if (!isInitialized)
            {
                Setup();
            }
            // Both availability properties are derived from CurrentContext, so they are refreshed
            // on every context change.
            RaisePropertyChanged(nameof(this.ChannelviewsAvailable));
            RaisePropertyChanged(nameof(this.NoChannelviewsMessage));
        }

        private IChannelviewSelectionItemViewModel FindScrollIntoViewElement(Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.IResult target)
        {
            // A match found by the exact target id takes precedence; the location lookup is used
            // only when the id search returns null.
            var foundByTargetId = this.visibleScrollTargetFinder.FindCorrespondingView(this.Items, target.TargetId);
            if (foundByTargetId is not null)
            {
                return foundByTargetId;
            }

            return this.visibleScrollTargetFinder.FindCorrespondingView(this.Items, target.GetLocation());
        }
    }
}

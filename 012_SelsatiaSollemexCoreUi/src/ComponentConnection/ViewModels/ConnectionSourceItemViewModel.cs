/*
 * Builds and maintains one source-side node of a component connection tree. It collects the
 * model's sub-components and enabled channels into a flat model list, turns each entry into a
 * child view model one tree level deeper, and mirrors later adds and removes of that list into
 * ChildItems. It also keeps ConnectionCount current by recounting whenever the observed channel
 * refs or their Enabled flags change. The constructor stores the services, decides IsSelectable,
 * builds the children and count, and only then registers the count observers.
 */
namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Core.Contracts.Location;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Microsoft.Practices.ServiceLocation;
    using Prism.Events;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public class ConnectionSourceItemViewModel : ConnectionItemViewModel, IConnectionSourceItemViewModel
    {
        private readonly IComponentConnectionService componentConnectionService;
        private readonly IConnectionItemViewModelFactory connectionItemViewModelFactory;
        private readonly IChannelRefService channelRefService;
        private readonly IComponentService componentService;

        /// <summary>
        /// Flat list of the child models: the sub-components first, then the enabled channels.
        /// Every add or remove here is turned into a matching ChildItems change by
        /// AggregatedModelCollectionChanged, so child models must change through this list.
        /// </summary>
        private SelsatiaObservableCollection<IServiceObject> childItemModels;

        public ConnectionSourceItemViewModel(IServiceObject model, int treeLevel, IApplication applicationWrapper, IVisualizationIconResolver iconResolver, ISetCategoryAndTypeService setCategoryAndTypeService, IComponentConnectionService componentConnectionService, IConnectionItemViewModelFactory connectionItemViewModelFactory, IEventAggregator eventAggregator, IChannelRefService channelRefService, IComponentService componentService, IRepositoryFactory repositoryFactory, IFocusSelectionBuffer focusSelectionBuffer, IParameterValueEvaluator parameterValueEvaluator, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(model, treeLevel, applicationWrapper, iconResolver, setCategoryAndTypeService, eventAggregator, componentConnectionService, repositoryFactory, focusSelectionBuffer, parameterValueEvaluator, locationInfoHelperCreator)
        {
            this.componentConnectionService = componentConnectionService;
            this.connectionItemViewModelFactory = connectionItemViewModelFactory;
            this.channelRefService = channelRefService;
            this.componentService = componentService;

            // Must run after channelRefService is assigned and before Initialize, because
            // Initialize reads IsSelectable to decide whether to count connections.
            this.IsSelectable = this.ValidateSelectability(model);

            this.Initialize();
            this.RegisterForCountChanges();
        }

        /// <summary>
        /// Get-only, so it is fixed once the constructor has run.
        /// </summary>
        public override bool IsSelectable { get; }

        public SelsatiaObservableCollection<IConnectionSourceItemViewModel> ChildItems { get; protected set; }

        public int ConnectionCount
        {
            get
            {
                return this.Get<int>(nameof(this.ConnectionCount));
            }

            protected set
            {
                this.Set<int>(value, nameof(this.ConnectionCount));
            }
        }

        private void Initialize()
        {
            this.InitChildItems();

            CollectionViewSource.GetDefaultView(this.ChildItems).SortDescriptions.Add(new SortDescription(nameof(this.SortValue), ListSortDirection.Ascending));

            if (this.IsSelectable)
            {
                // Unselectable items are not counted here. For a component model, unselectable
                // means GetChannelRefs returned no refs at construction, so
                // RegisterForCountChanges then finds no refs to observe either.
                this.UpdateConnectionCount();
            }
        }

        private void RegisterForCountChanges()
        {
            if (this.Model is IChannelModel channelModel)
            {
                // For a channel, any change to its associated channel-ref collection triggers a
                // recount.
                var channelRefs = this.channelRefService.GetAssociatedChannelRefs(channelModel);
                new CollectionObserverFactory().Observe(channelRefs)
                                               .OnChangeDo(_ => this.UpdateConnectionCount())
                                               .Register(this);
            }
            if (this.Model is IComponentModelBase componentModelBase)
            {
                // For a component, the refs are read once here, and a recount runs when any of
                // them toggles Enabled.
                foreach (var channelRef in this.channelRefService.GetChannelRefs(componentModelBase))
                {
                    PropertyObserverFactory.CreateStatic(channelRef, () => channelRef.Enabled, _ => this.UpdateConnectionCount()).Register(this);
                }
            }
        }

        private void InitChildItems()
        {
            this.ChildItems = new SelsatiaObservableCollection<IConnectionSourceItemViewModel>();
            // Children appear sorted by SortValue, ascending, in the default collection view.
            CollectionViewSource.GetDefaultView(this.ChildItems).SortDescriptions.Add(new SortDescription(nameof(this.SortValue), ListSortDirection.Ascending));

            this.InitSources();

            // Always sets ExpanderVisibility to false, however many children exist.
            this.UpdateExpanderVisibility();
        }

        private void InitSources()
        {
            this.childItemModels = new SelsatiaObservableCollection<IServiceObject>();

            // A model that implements both interfaces runs both branches, and its channels end up
            // listed twice in childItemModels.
            if (this.Model is IComponentModel componentModel)
            {
                this.AddAndObserveSubComponents(componentModel);
                this.AddAndObserveChannels(componentModel);
            }
            if (this.Model is ISubComponentModel subComponentModel)
            {
                this.AddAndObserveChannels(subComponentModel);
            }

            // Runs after both Add calls above, so the initial models exist before any view model
            // is created.
            this.CreateViewModelsAndObserveModelCollection();
        }

        private void CreateViewModelsAndObserveModelCollection()
        {
            // View models for the existing models are made before the observer is registered, so
            // the initial items are not reported as adds and created a second time.
            this.childItemModels.ForEach(cim => this.ChildItems.Add(this.CreateSourceItemViewModel(cim)));

            new CollectionObserverFactory().Observe(this.childItemModels)
                                .OnChangeDo(this.AggregatedModelCollectionChanged)
                                .Register(this);
        }

        private void AddAndObserveSubComponents(IComponentModel componentModel)
        {
            var subComponentModels = this.componentService.GetSubComponents(componentModel);

            // The observer forwards later sub-component adds and removes into childItemModels, and
            // from there they reach ChildItems.
            new CollectionObserverFactory().Observe(subComponentModels)
                                .OnChangeDo(this.ModelCollectionChanged)
                                .Register(this);

            this.childItemModels.AddRange(subComponentModels);
        }

        private void AddAndObserveChannels(IComponentModelBase componentModel)
        {
            foreach (var channelModel in this.componentService.GetChannels(componentModel))
            {
                // Disabled channels are left out but still observed, so enabling one later adds it
                // through ChannelEnabledChanged.
                if (channelModel.Enabled)
                {
                    this.childItemModels.Add(channelModel);
                }


                PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.Enabled, this.ChannelEnabledChanged).Register(this);
            }
        }

        private void ChannelEnabledChanged(IChannelModel simpleChannel)
        {
            // The Contains checks stop a repeated Enabled notification from adding a channel twice
            // or removing one that is absent.
            if (simpleChannel.Enabled && !this.childItemModels.Contains(simpleChannel))
            {
                this.childItemModels.Add(simpleChannel);
            }

            if (!simpleChannel.Enabled && this.childItemModels.Contains(simpleChannel))
            {
                this.childItemModels.Remove(simpleChannel);
            }
        }

        private void ModelCollectionChanged(NotifyCollectionChangedEventArgs changeArgs)
        {
            // Only Add and Remove are handled; Replace, Move and Reset events leave
            // childItemModels unchanged.
            switch (changeArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    changeArgs.NewItems.OfType<IServiceObject>()
                              .ForEach(obj => this.childItemModels.Add(obj));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    changeArgs.OldItems.OfType<IServiceObject>()
                              .ForEach(obj => this.childItemModels.Remove(obj));
                    break;
            }
        }

        private void AggregatedModelCollectionChanged(NotifyCollectionChangedEventArgs changeArgs)
        {
            switch (changeArgs.Action)
            {
                // Each added model gets a new child view model from the factory.
                case NotifyCollectionChangedAction.Add:
                    changeArgs.NewItems.OfType<IServiceObject>()
                              .ForEach(obj => this.ChildItems.Add(this.CreateSourceItemViewModel(obj)));
                    this.UpdateExpanderVisibility();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    changeArgs.OldItems.OfType<IServiceObject>()
                              .ForEach(
                                  obj =>
                                      {
                                          // Child view models are matched by model Id rather than
                                          // by reference, and only the first match is removed.
                                          var itemToRemove = this.ChildItems.FirstOrDefault(vm => vm.Model.Id.Equals(obj.Id));
                                          if (itemToRemove != null)
                                          {
                                              this.ChildItems.Remove(itemToRemove);
                                          }
                                      });
                    this.UpdateExpanderVisibility();
                    break;
            }
        }

        private IConnectionSourceItemViewModel CreateSourceItemViewModel(IServiceObject serviceObject)
        {
            // Children sit one tree level below this item. For example, a component at level 1
            // yields channel items at level 2.
            return this.connectionItemViewModelFactory.CreateSource(serviceObject, this.TreeLevel + 1);
        }

        private void UpdateConnectionCount()
        {
            if (this.Model is IComponentModelBase componentModel)
            {
                // Counts the connected channel models across the whole component. For example, two
                // connected channels give a count of 2.
                this.ConnectionCount = this.componentConnectionService.GetConnectedChannelModels(componentModel).Count();
            }
            
            // This check runs after the component branch, so a model that implements both
            // interfaces ends up with its channel count.
            if (this.Model is IChannelModel channelModel)
            {
                this.ConnectionCount = this.componentConnectionService.GetConnectedModels(channelModel).Count();
            }
        }

        private void UpdateExpanderVisibility()
        {
            this.ExpanderVisibility = false;
        }

        private bool ValidateSelectability(IServiceObject model)
        {
            // Models that are not components, such as channels, are always selectable.
            if (!(model is IComponentModelBase componentModel))
            {
                return true;
            }
            
            var channelRefs = this.channelRefService.GetChannelRefs(componentModel);
            // A component is selectable only if it has at least one channel ref. For example, zero
            // refs returns false, and three refs returns true.
            return channelRefs.Any();
        }
    }

}

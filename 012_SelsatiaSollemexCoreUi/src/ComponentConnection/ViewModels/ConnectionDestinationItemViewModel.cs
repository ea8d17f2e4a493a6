/*
 * Builds one checkable node of a tree that lists where a selected source, a channel or a
 * component, can be connected, and connects or disconnects it when toggled. The constructor fills
 * childItemModels with matching sub-components and channels, then mirrors that list into
 * ChildItems as child view models one level deeper. Observers keep both lists in step:
 * sub-component changes edit childItemModels, whose changes add or remove child view models.
 * Setting IsChecked writes the reference through a fresh repository, while changes to a source
 * channel's associated refs only re-read the checked state.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public abstract class ConnectionDestinationItemViewModel : ConnectionItemViewModel, IConnectionDestinationItemViewModel
    {
        private readonly IComponentConnectionService componentConnectionService;
        private readonly IConnectionItemViewModelFactory connectionItemViewModelFactory;
        private readonly IChannelRefService channelRefService;
        private readonly IComponentService componentService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems;
        /// <summary>
        /// Backing field for IsChecked. Internal refreshes write it directly, so ChangeReference
        /// and its repository save run only through the property setter.
        /// </summary>
        private bool isChecked;
        /// <summary>
        /// Model-level list of child destinations; ChildItems holds one view model per entry, kept
        /// in step by AggregatedModelCollectionChanged.
        /// </summary>
        private SelsatiaObservableCollection<IServiceObject> childItemModels;

        public override bool IsSelectable { get; } = true;

        protected ConnectionDestinationItemViewModel(IServiceObject model, IServiceObject selectedSourceModel, int treeLevel, IApplication applicationWrapper,
                                                     IVisualizationIconResolver iconResolver, ISetCategoryAndTypeService setCategoryAndTypeService, IComponentConnectionService componentConnectionService,
                                                     IConnectionItemViewModelFactory connectionItemViewModelFactory, IEventAggregator eventAggregator,
                                                     IChannelRefService channelRefService, IComponentService componentService, IRepositoryFactory repositoryFactory,
                                                     Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems, IFocusSelectionBuffer focusSelectionBuffer,
                                                     IParameterValueEvaluator parameterValueEvaluator, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(model, treeLevel, applicationWrapper, iconResolver, setCategoryAndTypeService, eventAggregator, componentConnectionService,
                   repositoryFactory, focusSelectionBuffer, parameterValueEvaluator, locationInfoHelperCreator)
        {
            // Services are stored first because Initialize, called later in this constructor,
            // already queries them.
            this.createRepositoryWithNewItems = createRepositoryWithNewItems;
            this.repositoryFactory = repositoryFactory;
            this.componentConnectionService = componentConnectionService;
            this.connectionItemViewModelFactory = connectionItemViewModelFactory;
            this.channelRefService = channelRefService;
            this.componentService = componentService;

            // Must be set before Initialize, since InitDestinations and every matching check read
            // it to choose the children.
            this.SelectedSourceModel = selectedSourceModel;

            this.Initialize();

            // Connectable state is read only here; connected state is refreshed later only through
            // RegisterForCountChanges, for channel sources.
            this.UpdateIsCheckable();
            this.UpdateIsChecked();

            this.RegisterForCountChanges();
        }

        public IServiceObject SelectedSourceModel { get; set; }
        public SelsatiaObservableCollection<IConnectionDestinationItemViewModel> ChildItems { get; protected set; }
        public bool IsCheckable { get; protected set; }
        /// <summary>
        /// The setter runs ChangeReference before raising the change, so the value the view reads
        /// back is the corrected one. For example, setting true when ChangeReference returns false
        /// leaves IsChecked false and shows the connect error.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                ChangeReference(isChecked);
                RaisePropertyChanged("IsChecked");
            }
        }

        private void ChangeReference(bool activateReference)
        {
            // Each toggle uses its own repository, built by the factory, wrapped by
            // createRepositoryWithNewItems and disposed at the end of the block.
            using (var repository = createRepositoryWithNewItems(repositoryFactory.CreateRepository()))
            {
                var referenceCreated = componentConnectionService.ChangeReference(this.SelectedSourceModel, this.Model, activateReference, repository);
                if (!referenceCreated)
                {
                    // The message names the direction that failed. Only a failed connect rolls the
                    // flag back; a failed disconnect keeps the requested false.
                    SetTopMessage(activateReference ? Resources.Resources.ComponentConnectionConnectError : Resources.Resources.ComponentConnectionDisconnectError, InfoMessageEventLevel.Error);
                    if (activateReference)
                    {
                        this.isChecked = false;
                    }
                }
                // The save runs whether or not the change succeeded. The change-log key depends on
                // whether the source is a channel, and both names are passed as non-localized
                // elements.
                repository.SaveChanges(this.SelectedSourceModel is IChannelModel
                                           ? "ChangeLogConnectedChannelToComponent"
                                           : "ChangeLogConnectedComponentToChannel",
                                       new LocalizationElement(((INamedEntity)this.SelectedSourceModel).EntityName, false),
                                       new LocalizationElement(((INamedEntity)this.Model).EntityName, false));
            }
        }

        private void Initialize()   
        {
            this.ChildItems = new SelsatiaObservableCollection<IConnectionDestinationItemViewModel>();
            this.InitDestinations();
            // The sort is set on the default collection view, so bound views order children by
            // SortValue ascending without reordering ChildItems itself.
            var view = CollectionViewSource.GetDefaultView(ChildItems);
            view.SortDescriptions.Add(new SortDescription("SortValue", ListSortDirection.Ascending));
            this.UpdateExpanderVisibility();
        }

        private void InitDestinations()
        {
            childItemModels = new SelsatiaObservableCollection<IServiceObject>();

            // Three independent checks pick children by the runtime types of the source and Model,
            // and more than one can add to the same list. For example, a channel source with a
            // component destination lists that component's sub-components whose channel refs match
            // the channel.
            var destinationChannel = this.SelectedSourceModel as IChannelModel;
            var destinationComponent = this.Model as IComponentModel;
            if (destinationComponent != null && destinationChannel != null)
            {
                AddAndObserveSubComponent(destinationChannel, destinationComponent);
            }

            var sourceComponentModel = this.SelectedSourceModel as IComponentModelBase;
            if (destinationComponent != null && sourceComponentModel != null)
            {
                AddAndObserveSubComponent(sourceComponentModel, destinationComponent);
            }

            var destinationComponentModel = this.Model as IComponentModelBase;
            if (destinationComponentModel != null && sourceComponentModel != null)
            {
                AddComponentsChannels(sourceComponentModel, destinationComponentModel);
            }

            // Runs last so view models are created from the filled list; the observer it registers
            // then covers only later changes.
            CreateViewModelsAndObserveModelCollection();
        }

        private void AddComponentsChannels(IComponentModelBase sourceComponentModel, IComponentModelBase destinationComponent)
        {
			// A channel qualifies if it is enabled and at least one of the source's channel refs
			// matches it. A null ref list makes 'null == true' false, so the channel is left out.
			// The refs are fetched again for each channel.
			var channels = componentService.GetChannels(destinationComponent).Where(channelModel => channelModel.Enabled && channelRefService.GetChannelRefs(sourceComponentModel)?.Any(channelRefModel => componentConnectionService.CheckChannelRefMatching(sourceComponentModel, channelRefModel, channelModel)) == true);
			foreach (var channelModel in channels)
            {
                childItemModels.Add(channelModel);
            }
        }

        private void CreateViewModelsAndObserveModelCollection()
        {
            childItemModels.ForEach((cim => { ChildItems.Add(this.CreateDestinationItemViewModel(cim, this.SelectedSourceModel)); }));
            // From here on every add or remove on childItemModels reaches
            // AggregatedModelCollectionChanged.
            new CollectionObserverFactory().Observe(childItemModels).OnChangeDo(AggregatedModelCollectionChanged).Register(this);
        }

        private IConnectionDestinationItemViewModel CreateDestinationItemViewModel(IServiceObject serviceObject, IServiceObject selectedSourceModel)
        {
            // The child gets the same source and a level one deeper, so its own constructor
            // repeats this search for its model.
            return connectionItemViewModelFactory.CreateDestination(serviceObject, selectedSourceModel, this.TreeLevel + 1);
        }

        private void AddAndObserveSubComponent(IChannelModel sourceChannelModel, IComponentModel destinationComponent)
        {
            var subComponentModelCol = componentService.GetSubComponents(destinationComponent);
            // The observer is registered before the loop, so sub-components added later are also
            // checked, while the loop handles those present now.
            new CollectionObserverFactory().Observe(subComponentModelCol).OnChangeDo(SubComponentCollectionChanged).Register(this);
            foreach (var subComponentModel in subComponentModelCol)
            {
                this.CheckAndAddSubComponent(sourceChannelModel, subComponentModel);
            }
        }

        /// <summary>
        /// Same flow as the channel overload, but existing sub-components are matched against a
        /// component source. The shared change handler re-checks additions only for channel
        /// sources.
        /// </summary>
        private void AddAndObserveSubComponent(IComponentModelBase sourceComponentModel, IComponentModel destinationComponent)
        {
            var subComponentModelCol = componentService.GetSubComponents(destinationComponent);
            new CollectionObserverFactory().Observe(subComponentModelCol).OnChangeDo(SubComponentCollectionChanged).Register(this);
            foreach (var subComponentModel in subComponentModelCol)
            {
                this.CheckAndAddSubComponent(sourceComponentModel, subComponentModel);
            }
        }

        private void CheckAndAddSubComponent(IChannelModel sourceChannelModel, ISubComponentModel subComponentModel)
        {
            // A null channel-ref list counts as no match, as in the component-source
            // overload.
            var channelRefValid = this.channelRefService.GetChannelRefs(subComponentModel)?.Any(cr => componentConnectionService.CheckChannelRefMatching(subComponentModel, cr, sourceChannelModel)) == true;
            if (channelRefValid)
            {
                childItemModels.Add(subComponentModel);
            }
        }

        private void CheckAndAddSubComponent(IComponentModelBase sourceComponentModel, ISubComponentModel subComponentModel)
        {
			var subComponentChannelRefs = channelRefService.GetChannelRefs(subComponentModel);
            // First direction: some channel ref of the sub-component matches an enabled channel of
            // the source. The source's channels are fetched again for each ref.
            var destComponentChannelRefValid = subComponentChannelRefs != null && subComponentChannelRefs.Any(channelRefModel => componentService
                                                                                                                                .GetChannels(sourceComponentModel)
                                                                                                                                .Any(channelModel => channelModel.Enabled && componentConnectionService.CheckChannelRefMatching(subComponentModel, channelRefModel, channelModel)));

            var sourceComponentChannelRefs = channelRefService.GetChannelRefs(sourceComponentModel);
            // Second direction: some channel ref of the source matches an enabled channel of the
            // sub-component. A null ref list on either side makes that direction false.
            var subComponentRefValid = sourceComponentChannelRefs != null && sourceComponentChannelRefs.Any(channelRefModel => componentService
                                                                            .GetChannels(subComponentModel)
                                                                            .Any(channelModel => channelModel.Enabled && componentConnectionService.CheckChannelRefMatching(sourceComponentModel, channelRefModel, channelModel)));

            // Either direction is enough. For example, a sub-component with no refs is still
            // listed when one of the source's refs matches one of its enabled channels.
            if (destComponentChannelRefValid || subComponentRefValid)
            {
                childItemModels.Add(subComponentModel);
            }
        }

        private void UpdateIsCheckable()
        {
            this.IsCheckable = this.componentConnectionService.IsConnectable(this.SelectedSourceModel, this.Model);
        }

        private void UpdateIsChecked()
        {
            this.isChecked = this.componentConnectionService.IsConnected(this.SelectedSourceModel, this.Model);
        }

        /// <summary>
        /// Always sets false, so both collection handlers leave the expander hidden however many
        /// children there are.
        /// </summary>
        private void UpdateExpanderVisibility()
        {
            this.ExpanderVisibility = false;
        }

        private void RegisterForCountChanges()
        {
            var destinationChannel = this.SelectedSourceModel as IChannelModel;
            // Only channel sources are watched; for a component source, IsChecked changes only
            // through its setter.
            if (destinationChannel != null)
            {
                var associatedChannelRefs = this.channelRefService.GetAssociatedChannelRefs(destinationChannel);
                // Any change to the channel's associated refs re-reads the connected state and
                // raises IsChecked. This bypasses the setter, so no reference is written.
                new CollectionObserverFactory().Observe(associatedChannelRefs).OnChangeDo((a) =>
                {
                    UpdateIsChecked();
                    this.RaisePropertyChanged(() => this.IsChecked);
                }).Register(this);
            }
        }

        private void SubComponentCollectionChanged(NotifyCollectionChangedEventArgs changeArgs)
        {
            // Only Add and Remove are handled; other actions leave childItemModels unchanged.
            switch (changeArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    changeArgs.NewItems.OfType<IServiceObject>().ForEach(obj =>
                    {
                        var subComponentModel = obj as ISubComponentModel;
                        // A sub-component added later is matched only when the source is a
                        // channel; with a component source it is not listed.
                        var sourceChannelModel = this.SelectedSourceModel as IChannelModel;
                        if (subComponentModel != null && sourceChannelModel != null)
                        {
                            CheckAndAddSubComponent(sourceChannelModel, subComponentModel);
                        }
                    });
                    break;
                case NotifyCollectionChangedAction.Remove:
                    changeArgs.OldItems.OfType<IServiceObject>().ForEach(obj =>
                    {
                        // Removing the model raises AggregatedModelCollectionChanged, which drops
                        // the matching child view model.
                        childItemModels.Remove(obj);
                    });
                    break;
            }
        }

        private void AggregatedModelCollectionChanged(NotifyCollectionChangedEventArgs changeArgs)
        {
            switch (changeArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    changeArgs.NewItems.OfType<IServiceObject>().ForEach(obj => { this.ChildItems.Add(this.CreateDestinationItemViewModel(obj, this.SelectedSourceModel)); });
                    this.UpdateExpanderVisibility();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    changeArgs.OldItems.OfType<IServiceObject>().ForEach(obj =>
                    {
                        // Children are matched by Model.Id rather than by reference, and the first
                        // match is removed. If none matches, the removal is skipped.
                        var item = this.ChildItems.FirstOrDefault(vm => vm.Model.Id.Equals(obj.Id));
                        if (item != null)
                        {
                            this.ChildItems.Remove(item);
                        }
                    });
                    this.UpdateExpanderVisibility();
                    break;
            }
        }
    }
}

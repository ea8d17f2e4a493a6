/*
 * Builds the data for a view that connects components and channels. Source items come from every
 * known component, or only from the context's entry point when one is set and the feature toggle
 * is off. Selecting a source rebuilds the destination list from the components whose channel
 * references can match it. Selecting a destination shows details for the channel reference between
 * the two, and the details refresh when that destination's IsChecked changes. One subscription to
 * the component collection keeps both lists in step as components are added or removed.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionContainerViewModel : NotifyBindableBase, IConnectionContainerViewModel
    {
        private readonly IComponentConnectionContext componentConnectionContext;
        private readonly IComponentConnectionService componentConnectionService;
        private readonly IConnectionItemViewModelFactory connectionItemViewModelFactory;
        private readonly IChannelRefService channelRefService;
        private readonly IComponentService componentService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IParameterHostBaseModel, IConnectionDetailViewModel> detailsViewModelCreator;
        private IConnectionSourceItemViewModel selectedSource;
        private IConnectionDestinationItemViewModel selectedDestination;

        public ConnectionContainerViewModel(IComponentConnectionContext componentConnectionContext,
            IComponentConnectionService componentConnectionService,
            IConnectionItemViewModelFactory connectionItemViewModelFactory, IChannelRefService channelRefService,
            IComponentService componentService, IRepositoryFactory repositoryFactory,
            Func<IParameterHostBaseModel, IConnectionDetailViewModel> detailsViewModelCreator)
        {
            this.componentConnectionContext = componentConnectionContext;
            this.componentConnectionService = componentConnectionService;
            this.connectionItemViewModelFactory = connectionItemViewModelFactory;
            this.channelRefService = channelRefService;
            this.componentService = componentService;
            this.repositoryFactory = repositoryFactory;
            this.detailsViewModelCreator = detailsViewModelCreator;

            RenameCommand = new RelayCommand(p => ExecuteRename(), p => CanRename(), false);
            // Order matters here. The SelectedSource setter clears DestinationItems, so that
            // collection must exist before anything selects a source. Preselection runs last
            // because it searches the SourceItems that were just filled.
            InitializeSources();
            InitializeDestinations();
            InitPreSelection();
        }

        public ICommand RenameCommand { get; }

        /// <summary>
        /// Items are added in arrival order. Only the WPF default view is sorted, by SortValue.
        /// </summary>
        public SelsatiaObservableCollection<IConnectionItemViewModel> SourceItems { get; private set; }

        public string HelpChapter => "main/DCS/SetUpConnections.htm";

        public IConnectionSourceItemViewModel SelectedSource
        {
            get => selectedSource;
            // Assigning a source always rebuilds the destination list. It does not reset
            // SelectedDestination or DetailsViewModel.
            set
            {
                selectedSource = value;
                EvaluateDestinations();
            }
        }

        public SelsatiaObservableCollection<IConnectionItemViewModel> DestinationItems { get; private set; }

        public IConnectionDestinationItemViewModel SelectedDestination
        {
            get => selectedDestination;
            // ShowDetails only acts while a source is selected. With no source, the current
            // details are left as they were.
            set
            {
                selectedDestination = value;
                ShowDetails();
            }
        }

        public IConnectionDetailViewModel DetailsViewModel
        {
            get { return Get<IConnectionDetailViewModel>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Computed on demand, so EvaluateDestinations raises its change notification explicitly
        /// after each rebuild. It is true when a source is selected but no component matched it.
        /// </summary>
        public bool DestinationHintVisibility => SelectedSource != null && !DestinationItems.Any();

        private bool CanRename()
        {
            // The command is enabled when either selection allows editing its name.
            return (SelectedSource != null && SelectedSource.IsNameEditable) ||
                   (SelectedDestination != null && selectedDestination.IsNameEditable);
        }

        private void ExecuteRename()
        {
            // These are not exclusive: when both the source and the destination are editable, both
            // rename commands run.
            if (SelectedSource != null && SelectedSource.IsNameEditable)
            {
                SelectedSource.RenameCommand.Execute();
            }

            if (SelectedDestination != null && selectedDestination.IsNameEditable)
            {
                SelectedDestination.RenameCommand.Execute();
            }
        }

        private IEnumerable<IServiceObject> GetSourceComponents()
        {
            var components = componentConnectionService.GetAllComponents();

            var collectionObserverFactory = new CollectionObserverFactory();
            // The observer is registered even when only the entry point is returned. Added or
            // removed components still reach ComponentModelCollectionChanged either way.
            collectionObserverFactory.Observe(components)
                .OnChangeDo(ComponentModelCollectionChanged)
                .Register(this);

            // With an entry point set and the toggle off, the source list holds that single model
            // instead of all components.
            if (componentConnectionContext.EntryPointModel != null && !FeatureToggle.Instance["ShowAllSourcesInComponentConnectionView"])
            {
                return new IServiceObject[] { componentConnectionContext.EntryPointModel };
            }

            return components;
        }

        private void InitializeSources()
        {
            SourceItems = new SelsatiaObservableCollection<IConnectionItemViewModel>();
            CollectionViewSource.GetDefaultView(SourceItems)
                .SortDescriptions.Add(new SortDescription(nameof(IConnectionItemViewModel.SortValue), ListSortDirection.Ascending));
            var sourceComponents = GetSourceComponents();
            foreach (var serviceObject in sourceComponents)
            {
                SourceItems.Add(CreateSourceItemViewModel(serviceObject));
            }
        }

        private void InitializeDestinations()
        {
            DestinationItems = new SelsatiaObservableCollection<IConnectionItemViewModel>();
            CollectionViewSource.GetDefaultView(DestinationItems)
                .SortDescriptions.Add(new SortDescription(nameof(IConnectionItemViewModel.SortValue), ListSortDirection.Ascending));
        }

        private void InitPreSelection()
        {
            // The preselected object is searched for by Id through the whole source tree. If its
            // item is selectable, it is selected. Otherwise its first selectable direct child is
            // selected. If no item has that Id, nothing happens.
            if (componentConnectionContext.PreSelection != null)
            {
                var sourceItem = GetSourceItem(SourceItems, componentConnectionContext.PreSelection.Id);

                if (sourceItem != null && sourceItem.IsSelectable)
                {
                    sourceItem.IsTreeItemSelected = true;
                }
                else
                {
                    var preSelectedItem = sourceItem?.ChildItems.FirstOrDefault(child => child.IsSelectable);
                    if (preSelectedItem != null)
                    {
                        preSelectedItem.IsTreeItemSelected = true;
                    }
                }
            }
        }

        private IConnectionSourceItemViewModel GetSourceItem(
            IEnumerable<IConnectionItemViewModel> sourceItems, IIdObject id)
        {
            // A null collection is treated as empty, so the search ends at items without children.
            var sourceItemVms = sourceItems?.ToArray() ?? new IConnectionItemViewModel[0];

            // The current level is checked first. SingleOrDefault throws if two items on the same
            // level share the Id.
            var item = sourceItemVms.SingleOrDefault(source => source.Model.Id.Equals(id));
            if (item != null)
            {
                return item as IConnectionSourceItemViewModel;
            }

            // Depth-first search into children. Every item is cast to
            // IConnectionSourceItemViewModel, so each item reached this way must be a source item
            // view model.
            foreach (var itemVm in sourceItemVms)
            {
                var child =
                    GetSourceItem(((IConnectionSourceItemViewModel)itemVm).ChildItems, id);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        private void EvaluateDestinations()
        {
            // The list is always cleared first. When GetDestinationComponents returns null (no
            // source, no components, or an unsupported model type), the list stays empty.
            DestinationItems.Clear();

            var destinationCollection = GetDestinationComponents();
            if (destinationCollection != null)
            {
                foreach (var component in destinationCollection)
                {
                    DestinationItems.Add(CreateDestinationItemViewModel(component));
                }
            }

            // This refreshes DestinationHintVisibility now that the list content has changed.
            this.RaisePropertyChanged(() => DestinationHintVisibility, RaisePropertyChanged);
        }

        private void ShowDetails()
        {
            if (SelectedSource != null)
            {
                if (SelectedDestination != null)
                {
                    // The observer is registered again every time a destination is selected.
                    // Toggling IsChecked on that destination then rebuilds the details.
                    PropertyObserverFactory.CreateStatic(SelectedDestination,
                        () => SelectedDestination.IsChecked,
                        ignore => UpdateDetailsViewModel(),
                        false).Register(this);
                    UpdateDetailsViewModel();
                }
                else
                {
                    DetailsViewModel = null;
                }
            }
        }

        private void UpdateDetailsViewModel()
        {
            IChannelRefModel channelRef = GetChannelReference();
            // No matching reference, or an unchecked destination, clears the details.
            DetailsViewModel = channelRef != null ? detailsViewModelCreator(channelRef) : null;
        }

        private IChannelRefModel GetChannelReference()
        {
            if (SelectedDestination?.IsChecked == true)
            {
                // The channel is taken from whichever side is a channel, checking the source
                // first. The component is taken from the destination side first. For a source
                // channel C and a destination component K, the lookup is GetReference(K, C). For a
                // source component K and a destination channel C, it is also GetReference(K, C).
                var channel = ((SelectedSource.Model as IChannelModel) ??
                               (SelectedDestination.Model as IChannelModel));
                var component = ((SelectedDestination.Model as IComponentModelBase) ??
                                 (SelectedSource.Model as IComponentModelBase));

                if (channel != null && component != null)
                {
                    return channelRefService.GetReference(component, channel);
                }
            }

            return null;
        }

        private IEnumerable<IServiceObject> GetDestinationComponents()
        {
            // A source channel keeps the components that have a reference matching it. A source
            // component keeps the components offering an enabled channel that matches one of its
            // references. A model that is both a channel and a component takes the channel branch.
            if (SelectedSource?.Model != null)
            {
                var components = componentConnectionService.GetAllComponents();

                if (components != null)
                {
                    var sourceChannelModel = SelectedSource?.Model as IChannelModel;
                    if (sourceChannelModel != null)
                    {
                        using (var repository = repositoryFactory.CreateRepository())
                        {
                            // ToArray runs the filter while the repository is still open. A lazy
                            // Where would be enumerated only after the using block had disposed
                            // it.
                            return components.Where(component => CheckForPossibleChannelComponentConnection(repository, sourceChannelModel, component)).ToArray();
                        }
                    }

                    var sourceComponentModel = SelectedSource?.Model as IComponentModelBase;
                    if (sourceComponentModel != null)
                    {
                        using (var repository = repositoryFactory.CreateRepository())
                        {
                            return components.Where(component => CheckForPossibleComponentChannelConnection(repository, sourceComponentModel, component)).ToArray();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This excludes the component that owns the channel, so a channel is never offered a
        /// connection to its own component.
        /// </summary>
        private bool IsParent(IRepository repository, IChannelModel channelModel, IComponentModel component)
        {
            var parent = repository.GetParent<IComponentModel>(channelModel);
            return parent != null && parent.Id.Equals(component.Id);
        }

        private bool IsParent(IRepository repository, IComponentModelBase sourceComponentModelBase, IComponentModel component)
        {
            // For a subcomponent, the comparison uses its parent component, so the parent is
            // excluded. Any other model, or a subcomponent without a parent, is compared by its
            // own Id.
            if (sourceComponentModelBase is ISubComponentModel subComponentModel)
            {
                var parent = repository.GetParent<IComponentModel>(subComponentModel);
                if (parent != null)
                {
                    return parent.Id.Equals(component.Id);
                }
            }

            return sourceComponentModelBase.Id.Equals(component.Id);
        }

        /// <summary>
        /// Returns true if the component itself or any of its subcomponents holds a channel
        /// reference that matches the given channel. The component that owns the channel always
        /// returns false.
        /// </summary>
        private bool CheckForPossibleChannelComponentConnection(IRepository repository, IChannelModel channelModel, IComponentModel componentModel)
        {
            if (IsParent(repository, channelModel, componentModel)) return false;

            // only check Hauptbaustein
            var channelRefs = channelRefService.GetChannelRefs(componentModel, null);
            if (channelRefs != null && channelRefs.Any(channelRefModel =>
                    componentConnectionService.CheckChannelRefMatching(componentModel, channelRefModel, channelModel)))
            {
                return true;
            }

            // check subComponents from Hauptbaustein
            return componentService.GetSubComponents(componentModel, null).Any(subComponent =>
            {
                var channelRefModels = channelRefService.GetChannelRefs(subComponent, null);
                if (channelRefModels == null)
                {
                    return false;
                }

                return channelRefModels.Any(channelRefModel =>
                    componentConnectionService.CheckChannelRefMatching(subComponent, channelRefModel, channelModel));
            });
        }

        /// <summary>
        /// The reverse direction: the source component's references are tested against the enabled
        /// channels of the target component, then against those of its subcomponents. The component
        /// that is, or that contains, the source always returns false.
        /// </summary>
        private bool CheckForPossibleComponentChannelConnection(IRepository repository, IComponentModelBase sourceComponentModel, IComponentModel componentModel)
        {
            if (IsParent(repository, sourceComponentModel, componentModel)) return false;

            // only check Hauptbaustein
            var channelRefs = channelRefService.GetChannelRefs(sourceComponentModel, null);
            if (channelRefs != null && channelRefs.Any(channelRefModel =>
                    componentService.GetChannels(componentModel, null).Any(channelModel => channelModel.Enabled && componentConnectionService.CheckChannelRefMatching(sourceComponentModel, channelRefModel, channelModel))))
            {
                return true;
            }

            // check subComponents from Hauptbaustein
            return componentService.GetSubComponents(componentModel, null).Any(subComponent =>
            {
                // Here the references come from the source component, not from the subcomponent.
                // Only the subcomponent's channels differ between iterations.
                var channelRefModels = channelRefService.GetChannelRefs(sourceComponentModel, null);
                if (channelRefModels == null)
                {
                    return false;
                }

                return channelRefModels.Any(channelRefModel =>
                    componentService.GetChannels(subComponent, null).Any(channelModel => channelModel.Enabled && componentConnectionService.CheckChannelRefMatching(sourceComponentModel, channelRefModel, channelModel)));
            });
        }

        private IConnectionSourceItemViewModel CreateSourceItemViewModel(IServiceObject serviceObject)
        {
            return connectionItemViewModelFactory.CreateSource(serviceObject, 0);
        }

        private IConnectionDestinationItemViewModel CreateDestinationItemViewModel(IServiceObject model)
        {
            return connectionItemViewModelFactory.CreateDestination(model, SelectedSource?.Model, 0);
        }

        private void ComponentModelCollectionChanged(NotifyCollectionChangedEventArgs changeArgs)
        {
            // Only Add and Remove are handled. Replace, Move and Reset changes leave both lists
            // untouched.
            switch (changeArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToSourceViewModelCollection(changeArgs);
                    AddToDestinationViewModelCollection(changeArgs);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // A removed object is taken out of both lists by Id. Only top-level items are
                    // searched, not child items.
                    changeArgs.OldItems.OfType<IServiceObject>().ForEach(obj =>
                    {
                        RemoveFromViewModelCollection(SourceItems, obj);
                        RemoveFromViewModelCollection(DestinationItems, obj);
                    });
                    break;
            }
        }

        private void AddToSourceViewModelCollection(NotifyCollectionChangedEventArgs changeArgs)
        {
            // New components appear as sources only while the toggle is on. With the toggle off,
            // the source list is not extended.
            if (FeatureToggle.Instance["ShowAllSourcesInComponentConnectionView"])
            {
                changeArgs.NewItems.OfType<IServiceObject>().ForEach(obj =>
                {
                    SourceItems.Add(CreateSourceItemViewModel(obj));
                });
            }
        }

        private void AddToDestinationViewModelCollection(NotifyCollectionChangedEventArgs changeArgs)
        {
            // A single repository serves every added item of this change notification.
            using (var repository = repositoryFactory.CreateRepository())
            {

                // Only new items that are IComponentModel are tested as destinations. Each one is
                // checked against the current source, just as EvaluateDestinations checks the
                // components it lists.
                changeArgs.NewItems.OfType<IComponentModel>().ForEach(component =>
                {
                    var channelModel = SelectedSource?.Model as IChannelModel;
                    if (channelModel != null && CheckForPossibleChannelComponentConnection(repository, channelModel, component))
                    {
                        DestinationItems.Add(CreateDestinationItemViewModel(component));
                    }

                    var componentModel = SelectedSource?.Model as IComponentModelBase;
                    if (componentModel != null && CheckForPossibleComponentChannelConnection(repository, componentModel, component))
                    {
                        DestinationItems.Add(CreateDestinationItemViewModel(component));
                    }
                });
            }
        }

        private void RemoveFromViewModelCollection(SelsatiaObservableCollection<IConnectionItemViewModel> sourceItems, IServiceObject obj)
        {
            // Removes the first item whose model has the same Id. If no item matches, the
            // collection is left unchanged.
            var item = sourceItems.FirstOrDefault(vm => vm.Model.Id.Equals(obj.Id));
            if (item != null)
            {
                sourceItems.Remove(item);
            }
        }
    }
}

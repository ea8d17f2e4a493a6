/*
 * Builds one node of a tree that shows, for the user chosen in the selection observer, which
 * locations and functions that user can reach, and lets access be toggled for a whole subtree at
 * once. The constructor creates the command, calls Setup, and only then wraps Items in a default
 * collection view. The repository overload of Setup fills Items with child location nodes and
 * function nodes, and observes their visibility, access and count properties so that any change
 * reruns UpdateProperties. UpdateProperties recomputes the counts, a three-state HasAccess and
 * IsVisible. A change to the location's associated functions dissolves the node and sets it up
 * again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess
{
    public class VisuUserLocationAccessViewModel : VisuUserAccessLocationViewModelBase, IVisuUserLocationAccessViewModel
    {
        /// <summary>
        /// Used only to record collection events that UpdateFunctions does not handle.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(VisuUserLocationAccessViewModel));

        /// <summary>
        /// Receives the function model and the child tree level; a null result means no node is
        /// added for that function.
        /// </summary>
        private readonly Func<IFunctionModel, int, IVisuUserFunctionAccessViewModel> createFunctionViewModel;
        private readonly IVisuUserSelectionObserver visuUserSelectionObserver;
        private readonly IUserService userService;

        /// <summary>
        /// Functions with one of these channel type URNs never get a node, and adding or removing
        /// only such functions does not rebuild the tree.
        /// </summary>
        private static readonly string[] HiddenFunctionUrns =
            { "de.selsatia.schema.channels.Alarm.SecurityAreaUI" };

        public VisuUserLocationAccessViewModel(IRepositoryFactory repositoryFactory, Func<ILocationModel, int, IVisuUserLocationAccessViewModel> createLocationViewModel, Func<IFunctionModel, int, IVisuUserFunctionAccessViewModel> createFunctionViewModel, ILocationModel model, int treeLevel, IUserService userService, IVisuUserSelectionObserver visuUserSelectionObserver)
            : base(repositoryFactory, createLocationViewModel, model)
        {
            this.createFunctionViewModel = createFunctionViewModel;
            TreeLevel = treeLevel;

            this.visuUserSelectionObserver = visuUserSelectionObserver;
            this.userService = userService;

            // The command parameter is ignored; the direction of the change is decided from
            // HasAccess at execution time.
            ChangeLocationsAccess = new RelayCommand(_ => ExecuteChangeLocationAccess());

            Setup();

            ChildItemsView = CollectionViewSource.GetDefaultView(Items);
        }

        public bool IsVisible
        {
            get { return Get<bool>();}
            protected set { Set(value); }
        }

        public ISmartIndex SmartIndex
        {
            get { return Get<ISmartIndex>(); }
            protected set { Set(value); }
        }

        public string DisplayName
        {
            get { return Get<string>(); }
            protected set { Set(value); }
        }

        public bool IsTreeItemSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsTreeItemExpanderExpanded
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int TreeLevel
        {
            get;
        }

        public bool IsSelectable => true;

        /// <summary>
        /// True when every visible child is fully accessible, null when access is partial, false
        /// when no visible child grants access. A node with no visible children evaluates to true,
        /// because All over an empty sequence is true.
        /// </summary>
        public bool? HasAccess
        {
            get { return Get<bool?>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Counts only visible direct function nodes; RelatedFunctionsTotal covers everything below
        /// the visible child locations.
        /// </summary>
        public int FunctionsTotal
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        public int FunctionsAccessible
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Sum of FunctionsTotal plus RelatedFunctionsTotal over the visible child locations. For
        /// example, a child with 2 functions and 3 related functions adds 5.
        /// </summary>
        public int RelatedFunctionsTotal
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        public int RelatedFunctionsAccessible
        {
            get { return Get<int>(); }
            private set { Set(value); }
        }

        public ICommand ChangeLocationsAccess 
        { get; }

        public ICollectionView ChildItemsView { get; }

        public override void Dispose()
        {
            base.Dispose();
            // Child nodes are disposed after the base, because this node owns the view models
            // created into Items.
            Disposer.Dispose(Items);
        }

        protected sealed override void Setup(IRepository repository)
        {
            // The setter callback does nothing, so the index is only mirrored from the model and
            // never written back.
            SmartIndex = new SmartIndex
                (() => Model.SmartIndex,
                 index => { });

            // A new SmartIndex object is created whenever the model's index changes, so bindings
            // see a property change.
            PropertyObserverFactory.CreateStatic(Model, () => Model.SmartIndex,
                                                 updatedModel => { SmartIndex = new SmartIndex
                                                     (() => updatedModel.SmartIndex,
                                                      index => { }); }).Register(this);

            DisplayName = Model.EntityName;

            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName,
                                                 updatedModel => { DisplayName = updatedModel.EntityName; }).Register(this);

            IsTreeItemExpanderExpanded = true;

            // Child locations are built and observed before the function nodes are added. The
            // final UpdateProperties also covers a node to which no function was added.
            SetupLocations(repository);

            SetupFunctions(repository);

            UpdateProperties();
        }

        private void SetupLocations(IRepository repository)
        {
            // Children sit one level deeper than this node.
            SetupLocations(repository, Model, TreeLevel + 1);

            // Each of these observers reruns UpdateProperties. The parent observes this node's own
            // counts and HasAccess in the same way, so a change deep in the tree moves upward one
            // level at a time.
            foreach (var locationViewModel in Items.OfType<IVisuUserLocationAccessViewModel>())
            {
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.IsVisible, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.HasAccess, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.FunctionsTotal, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.FunctionsAccessible, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.RelatedFunctionsTotal, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(locationViewModel, () => locationViewModel.RelatedFunctionsAccessible, _ => UpdateProperties()).Register(this);
            }
        }

        private void SetupFunctions(IRepository repository)
        {
            // If no functions are returned, no function nodes are built and no collection observer
            // is registered.
            var functions = repository.GetAssociatedEntities<IFunctionModel>(Model, QualifiedNames.SchemaFunctions.Has);
            
            if (functions == null)
            {
                return;
            }

            // Function nodes can only be added when Items is this concrete collection type;
            // otherwise the node keeps only its locations.
            var sourceCollection = Items as SelsatiaObservableCollection<IVisuUserAccessItemViewModel>;
            
            if (sourceCollection == null)
            {
                return;
            }

            // Membership changes in the model's function collection are routed to UpdateFunctions.
            new CollectionObserverFactory()
                .Observe(functions)
                .OnChangeDo(UpdateFunctions)
                .Register(this);

            foreach (var function in functions.Where(function => !HiddenFunctionUrns.Contains(function.ChannelTypeUrn)))
            {
                var functionViewModel = createFunctionViewModel(function, TreeLevel + 1);
                if (functionViewModel == null)
                {
                    continue;
                }

                PropertyObserverFactory.CreateStatic(functionViewModel, () => functionViewModel.IsVisible, _ => UpdateProperties()).Register(this);
                PropertyObserverFactory.CreateStatic(functionViewModel, () => functionViewModel.HasAccess, _ => UpdateProperties()).Register(this);

                sourceCollection.Add(functionViewModel);

                // The aggregate is recomputed after each added function, so parents see
                // intermediate counts.
                UpdateProperties();
            }
        }

        /// <summary>
        /// Rebuilds the node whenever a visible-kind function is added, removed or replaced, and
        /// always on Reset. If the change involves only functions with hidden URNs, for example a
        /// single added hidden function, there is no rebuild, but UpdateProperties still runs.
        /// </summary>
        private void UpdateFunctions(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (args.NewItems.OfType<IFunctionModel>().Any(function => !HiddenFunctionUrns.Contains(function.ChannelTypeUrn)))
                    {
                        Dissolve();
                        Setup();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (args.OldItems.OfType<IFunctionModel>().Any(function => !HiddenFunctionUrns.Contains(function.ChannelTypeUrn)))
                    {
                        Dissolve();
                        Setup();
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    Dissolve();
                    Setup();
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    if (args.OldItems.OfType<IFunctionModel>().Any(function => !HiddenFunctionUrns.Contains(function.ChannelTypeUrn)) ||
                        args.NewItems.OfType<IFunctionModel>().Any(function => !HiddenFunctionUrns.Contains(function.ChannelTypeUrn)))
                    {
                        Dissolve();
                        Setup();
                    }
                    break;
                // Move is only logged. The tree is not rebuilt for it.
                default:
                    Log.Debug($"The collection event {args.Action} is not recognized.");
                    break;
            }

            UpdateProperties();
        }

        /// <summary>
        /// The arrays passed in are already limited to visible items by UpdateProperties, so the
        /// IsVisible filters in these helpers change nothing for those calls.
        /// </summary>
        private bool LocationHasNoFunctionButAllLocationsAreAccessible(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            // A location whose HasAccess is null does not count as accessible here.
            return !functions.Any() && locations.Where(location => location.IsVisible).All(location => location.HasAccess == true);
        }

        private bool LocationHasNoLocationButAllFunctionsAreAccessible(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            // Function HasAccess is a plain bool, so no null case applies.
            return !locations.Any() && functions.Where(function => function.IsVisible).All(function => function.HasAccess);
        }
        private bool LocationHasLocationsAndFunctionsAndAllAreAccessible(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            return locations.Where(location => location.IsVisible).All(location => location.HasAccess == true) &&
                   functions.Where(function => function.IsVisible).All(function => function.HasAccess);
        }

        private bool LocationHasNoFunctionsButPartiallyAccessibleLocations(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            // Here a null location counts as having some access. Example: one location with
            // HasAccess null and no functions fails the first group but passes this check, so the
            // parent becomes null.
            return !functions.Any() && locations.Where(location => location.IsVisible).Any(location => location.HasAccess != false);
        }
        private bool LocationHasNoLocationsButAtLeastOnFunctionIsAccessible(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            return !locations.Any() && functions.Where(function => function.IsVisible).Any(function => function.HasAccess);
        }
        private bool LocationHasSomeFunctionsWithOrLocationsWithPartiallyAccess(IVisuUserLocationAccessViewModel[] locations, IVisuUserFunctionAccessViewModel[] functions)
        {
            return functions.Where(function => function.IsVisible).Any(function => function.HasAccess) ||
                   locations.Where(location => location.IsVisible).Any(location => location.HasAccess != false);
        }

        private void UpdateProperties()
        {
            // Only visible children take part in the counts and the access state.
            var locations = Items.OfType<IVisuUserLocationAccessViewModel>().Where(location => location.IsVisible).ToArray();
            var functions = Items.OfType<IVisuUserFunctionAccessViewModel>().Where(function => function.IsVisible).ToArray();

            FunctionsTotal = functions.Length;
            FunctionsAccessible = functions.Count(function => function.HasAccess);
            // The Any guard is needed because Aggregate without a seed throws on an empty
            // sequence.
            RelatedFunctionsTotal = locations.Any() ? locations.Select(subLocation => subLocation.FunctionsTotal + subLocation.RelatedFunctionsTotal).Aggregate((result, add) => result + add) : 0;
            RelatedFunctionsAccessible = locations.Any() ? locations.Select(subLocation => subLocation.FunctionsAccessible + subLocation.RelatedFunctionsAccessible).Aggregate((result, add) => result + add) : 0;

            // Example: two visible functions, one of them accessible, and no locations. No check
            // in the first group holds, but LocationHasNoLocationsButAtLeastOnFunctionIsAccessible
            // does, so HasAccess becomes null.
            if (LocationHasNoFunctionButAllLocationsAreAccessible(locations, functions) ||
                LocationHasNoLocationButAllFunctionsAreAccessible(locations, functions) ||
                LocationHasLocationsAndFunctionsAndAllAreAccessible(locations, functions))
            {
                HasAccess = true;
            }
            else if (LocationHasNoFunctionsButPartiallyAccessibleLocations(locations, functions) ||
                LocationHasNoLocationsButAtLeastOnFunctionIsAccessible(locations, functions) ||
                LocationHasSomeFunctionsWithOrLocationsWithPartiallyAccess(locations, functions))
            {
                HasAccess = null;
            }
            else
            {
                // Reached when no visible child grants any access, for example a single function
                // without access and no locations.
                HasAccess = false;
            }
            
            // The node is hidden when it has no visible child of either kind. A hidden node is
            // then dropped from its parent's arrays.
            IsVisible = FunctionsTotal > 0 || RelatedFunctionsTotal > 0 || Items.OfType<IVisuUserFunctionAccessViewModel>().Any(function => function.IsVisible) || Items.OfType<IVisuUserLocationAccessViewModel>().Any(location =>location.IsVisible);        
        }

        private void ExecuteChangeLocationAccess()
        {
            // Grants access when access is partial (null) or absent; revokes it only when access
            // is already full.
            var grantAccess = HasAccess != true;
            // Collects the model of every function node in the subtree, including invisible ones.
            // Hidden-URN functions are not included because they have no node.
            var functions = GetFunctionsRecursive(this).ToArray();
            userService.ChangeFunctionsAssociation(visuUserSelectionObserver.SelectedUser, Model, functions, grantAccess);
        }

        private IEnumerable<IFunctionModel> GetFunctionsRecursive(IVisuUserLocationAccessViewModel location)
        {
            // Depth-first: this location's own functions come first, then the functions of each
            // child location in turn.
            return location.Items.OfType<IVisuUserFunctionAccessViewModel>().Select(function => function.Model)
                .Concat(location.Items.OfType<IVisuUserLocationAccessViewModel>().SelectMany(GetFunctionsRecursive));
        }
    }
}

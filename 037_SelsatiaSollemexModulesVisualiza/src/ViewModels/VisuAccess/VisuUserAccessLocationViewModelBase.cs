using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess 
{
    /// <summary>
    /// Base view model for the location part of the visu user access tree.
    /// </summary>
    public abstract class VisuUserAccessLocationViewModelBase : NotifyBindableBase
    {
        /// <summary>
        /// Function creating the view models for locations.
        /// </summary>
        private readonly Func<ILocationModel, int, IVisuUserLocationAccessViewModel> createLocationViewModel;

        /// <summary>
        /// The items
        /// </summary>
        private readonly SelsatiaObservableCollection<IVisuUserAccessItemViewModel> items = new SelsatiaObservableCollection<IVisuUserAccessItemViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuUserAccessLocationViewModelBase"/> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="createLocationViewModel">The function creating location view models.</param>
        /// <param name="model">The model.</param>
        protected VisuUserAccessLocationViewModelBase(IRepositoryFactory repositoryFactory, Func<ILocationModel, int, IVisuUserLocationAccessViewModel> createLocationViewModel, ILocationModel model)
        {
            this.RepositoryFactory = repositoryFactory;
            this.createLocationViewModel = createLocationViewModel;
            this.Model = model;

            // The default view is shared by every binding to Items, so sorting and filtering set
            // here apply wherever the collection is shown.
            var view = CollectionViewSource.GetDefaultView(this.Items);

            if (view == null)
            {
                return;
            }

            // Any sort left on the shared view is cleared so SmartIndex is the only ordering key.
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
            // Items that are not access item view models, and items whose IsVisible is false, are
            // hidden.
            view.Filter = item =>
                ((item as IVisuUserAccessItemViewModel)?.IsVisible ?? false);

            // Live sorting and filtering exist only on ListCollectionView; other view types keep a
            // sort and filter applied once, without reacting to property changes.
            if (!(view is ListCollectionView lView))
            {
                return;
            }

            // Without live sorting, a changed SmartIndex would not move the item until the view is
            // refreshed.
            lView.IsLiveSorting = true;
            lView.LiveSortingProperties.Add("SmartIndex");

            // Without live filtering, toggling IsVisible would not show or hide the item until the
            // view is refreshed.
            lView.IsLiveFiltering = true;
            lView.LiveFilteringProperties.Add("IsVisible");
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>The location.</value>
        public ILocationModel Model
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public IObservableCollection<IVisuUserAccessItemViewModel> Items => this.items;

        /// <summary>
        /// Gets the repository factory.
        /// </summary>
        /// <value>The repository factory.</value>
        protected IRepositoryFactory RepositoryFactory
        {
            get;
        }

        /// <summary>
        /// Setups the locations.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="location">The location.</param>
        /// <param name="treeLevel">The tree level.</param>
        protected void SetupLocations(IRepository repository, ILocationModel location, int treeLevel)
        {
            // Old entries are dropped silently; the adds below raise the change notifications the
            // view reacts to.
            this.items.ClearWithoutEventing();

            var locations = repository.GetChildCollection<ILocationModel>(location, QualifiedName.Location);

            // With no child collection the list stays empty and no observer is registered.
            if (locations == null)
            {
                return;
            }

            // The observer is registered on this instance so Dissolve can release it before the
            // next setup registers a new one.
            new CollectionObserverFactory().Observe(locations)
                .OnChangeDo(this.UpdateLocations)
                .Register(this);

            foreach (var gobLoc in locations)
            {
                // The tree level is passed so each child view model knows its depth; a null result
                // skips that location.
                var vm = this.createLocationViewModel(gobLoc, treeLevel);

                if (vm != null)
                {
                    this.items.Add(vm);
                }
            }
        }

        /// <summary>
        /// Dissolves this instance.
        /// </summary>
        protected void Dissolve()
        {
            // Observers are released before the items are cleared, so a change during teardown
            // cannot start another rebuild.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            this.items.Clear();
        }

        /// <summary>
        /// Setups this instance.
        /// </summary>
        protected void Setup()
        {
            // The repository lives only for this rebuild and is disposed once the subclass setup
            // returns.
            using (var repository = this.RepositoryFactory
                .CreateRepository())
            {
                this.Setup(repository);
            }
        }

        /// <summary>
        /// Setups the locations.
        /// </summary>
        /// <param name="repository">The repository.</param>
        protected abstract void Setup(IRepository repository);

        /// <summary>
        /// Updates the locations.
        /// </summary>
        private void UpdateLocations(NotifyCollectionChangedEventArgs args)
        {
            // Any structural change rebuilds the whole child list instead of patching it item by
            // item.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    this.Dissolve();
                    this.Setup();
                    break;
                // Move and Replace fall here and leave the list as it is.
                default:
                    Log.Debug("The collection event " + args.Action + " is not recognized.");
                    break;
            }
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(VisuUserAccessLocationViewModelBase));
    }
}

/*
 * Builds and maintains the selection view models for the direct child locations of one location.
 * Setup stores the parent and tree level, opens a repository, clears old items, subscribes to the
 * child location collection, and adds one view model per child made by the injected factory. Later
 * adds and removes in that collection are mirrored into Items, and a Reset disposes everything and
 * repeats Setup with the stored arguments. Dissolve clears the items and disposes the listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using log4net;

using static Selsatia.Sollemex.Universal.Logging.EnUsLogManager;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class ChannelviewSelectionLocationProvider :
        IChannelviewSelectionLocationProvider
    {
        #region Private Fields

        private static readonly ILog Log = GetLogger(typeof(ChannelviewSelectionLocationProvider));
        /// <summary>
        /// The factory receives a child location and the stored tree level and may return null, in
        /// which case that child gets no item.
        /// </summary>
        private readonly Func<ILocationModel, int, IChannelviewSelectionLocationViewModel> createLocationViewModel;
        private readonly IRepositoryFactory repositoryFactory;

        #endregion

        #region Public Constructors

        public ChannelviewSelectionLocationProvider(
            IRepositoryFactory repositoryFactory,
            Func<ILocationModel, int, IChannelviewSelectionLocationViewModel> createLocationViewModel)
        {
            this.createLocationViewModel = createLocationViewModel;
            this.repositoryFactory = repositoryFactory;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Null before Setup and after Dissolve; otherwise it holds the listener on the child
        /// location collection.
        /// </summary>
        private IWeakEventListenerHost observedLocations;
        private ILocationModel model;
        private int treeLevel;
        private readonly SelsatiaObservableCollection<IChannelviewSelectionItemViewModel> items = new SelsatiaObservableCollection<IChannelviewSelectionItemViewModel>();

        #endregion

        #region Implementation of IChannelviewSelectionLocationProvider

        public IObservableCollection<IChannelviewSelectionItemViewModel> Items => items;

        public void Setup(ILocationModel locationModel, int itemsTreeLevel)
        {
            model = locationModel;
            treeLevel = itemsTreeLevel;
            using (var repository = repositoryFactory.CreateRepository())
            {
                SetupLocations(repository);
            }
        }

        public void Dissolve()
        {
            // Here items are cleared with Clear, whereas SetupLocations uses ClearWithoutEventing.
            items.Clear();
            observedLocations?.WeakEventListenerCollection?.DisposeItemsAndClear();
            observedLocations = null;
        }

        #endregion

        #region Private Methods

        private void ObserveLocations(IObservableCollection<ILocationModel> locationModels)
        {
            observedLocations = new WeakEventListenerHost();
            new CollectionObserverFactory()
                .Observe(locationModels)
                .OnChangeDo(UpdateLocations)
                .Register(observedLocations);
        }

        private void SetupLocations(IRepository repository)
        {
            // Cleanup previous spot.
            if (items.Any())
            {
                items.ClearWithoutEventing();
            }

            // Only the children returned under the Location name are listed; a null result leaves
            // Items empty and subscribes to nothing.
            var childLocations = repository.GetChildCollection<ILocationModel>(model, QualifiedName.Location);
            if (childLocations != null)
            {
                ObserveLocations(childLocations);

                // The factory runs lazily for each child while AddRange enumerates the iterator.
                items.AddRange(GetChildLocationViewModels(childLocations));
            }
        }

        private IEnumerable<IChannelviewSelectionLocationViewModel> GetChildLocationViewModels(
            IEnumerable<ILocationModel> locationModels)
        {
            // The loop variable named model hides the field of that name, so each child is passed
            // to the factory and the stored parent stays unchanged.
            foreach (var model in locationModels)
            {
                var viewModel = createLocationViewModel(model, treeLevel);
                if (viewModel != null)
                {
                    yield return viewModel;
                }
            }
        }

        private void UpdateLocations(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType drops any new entries that are not location models.
                    var entitiesAdded = args.NewItems.OfType<ILocationModel>();
                    items.AddRange(GetChildLocationViewModels(entitiesAdded));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removal matches by inner Id; for example, removing a child whose Id.Id is 3
                    // removes every item whose Model.Id.Id is 3. The cast holds because only
                    // location view models are added here.
                    var locationModelIds = args.OldItems
                        .OfType<ILocationModel>()
                        .Select(locationModel => locationModel.Id.Id);
                    var viewModelsToRemove = items.Where(viewModel => locationModelIds.Contains(((IChannelviewSelectionLocationViewModelBase)viewModel).Model.Id.Id));
                    items.RemoveRange(viewModelsToRemove);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // The old listener is disposed before Setup re-reads the children from a fresh
                    // repository.
                    Dissolve();
                    Setup(model, treeLevel);
                    break;

                default:
                    // Move and Replace are only logged and do not change Items.
                    Log.Debug($"The collection event {args.Action} is not recognized.");
                    break;
            }
        }

        #endregion
    }
}

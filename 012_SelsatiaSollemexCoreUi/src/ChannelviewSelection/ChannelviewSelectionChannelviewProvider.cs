/*
 * Builds and maintains the selection view models for the functions associated with one location.
 * Setup stores the location and tree level, opens a repository, clears old items, subscribes to
 * the associated function collection, and adds one view model per function made by the injected
 * factory. After that, adds and removes in the observed collection are mirrored into Items, while
 * a Reset disposes everything and runs Setup again with the stored arguments. Dissolve clears the
 * items silently and disposes the listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using log4net;

using static Selsatia.Sollemex.Universal.Logging.EnUsLogManager;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class ChannelviewSelectionChannelviewProvider :
        IChannelviewSelectionChannelviewProvider
    {
        #region Private Fields

        private static readonly ILog Log = GetLogger(typeof(ChannelviewSelectionChannelviewProvider));
        /// <summary>
        /// The factory receives the channelview and the stored tree level and may return null, in
        /// which case no item is added.
        /// </summary>
        private readonly Func<IChannelviewModel, int, IChannelviewSelectionChannelviewViewModel> createFunctionViewModel;
        private readonly IRepositoryFactory repositoryFactory;

        #endregion

        #region Public Constructors

        public ChannelviewSelectionChannelviewProvider(
            IRepositoryFactory repositoryFactory,
            Func<IChannelviewModel, int, IChannelviewSelectionChannelviewViewModel> createFunctionViewModel)
        {
            this.createFunctionViewModel = createFunctionViewModel;
            this.repositoryFactory = repositoryFactory;
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Null before Setup and after Dissolve; otherwise it holds the listener on the function
        /// collection.
        /// </summary>
        private IWeakEventListenerHost observedFunctions;
        private ILocationModel model;
        private int treeLevel;
        private readonly SelsatiaObservableCollection<IChannelviewSelectionItemViewModel> items = new SelsatiaObservableCollection<IChannelviewSelectionItemViewModel>();

        #endregion

        #region Implementation of IChannelviewSelectionChannelviewProvider

        public IObservableCollection<IChannelviewSelectionItemViewModel> Items => items;

        public void Setup(ILocationModel locationModel, int itemsTreeLevel)
        {
            model = locationModel;
            treeLevel = itemsTreeLevel;

            using (var repository = repositoryFactory.CreateRepository())
            {
                SetupFunctions(repository);
            }
        }

        public void Dissolve()
        {
            // The items are cleared without change notifications before the collection listener is
            // disposed and dropped.
            items.ClearWithoutEventing();
            observedFunctions?.WeakEventListenerCollection?.DisposeItemsAndClear();
            observedFunctions = null;
        }

        #endregion

        #region Private Methods

        private void ObserveFunctions(IObservableCollection<IChannelviewModel> channelviews)
        {
            observedFunctions = new WeakEventListenerHost();
            new CollectionObserverFactory()
                .Observe(channelviews)
                .OnChangeDo(UpdateFunctions)
                .Register(observedFunctions);
        }

        private void SetupFunctions(IRepository repository)
        {
            // Cleanup previous spot.
            if (items.Any())
            {
                items.ClearWithoutEventing();
            }

            // A null result leaves Items empty and subscribes to nothing.
            var functions = repository.GetAssociatedEntities<IFunctionModel>(model, QualifiedName.LocationsAndChannelViewsAssociation);
            if (functions != null)
            {
                ObserveFunctions(functions);

                // The iterator is lazy, so the factory runs for each function only while AddRange
                // enumerates it.
                items.AddRange(GetAssociatedFunctionViewModels(functions));
            }
        }

        /// <summary>
        /// Factory results that are null are skipped, so Items can end up with fewer entries than
        /// there are channelviews.
        /// </summary>
        private IEnumerable<IChannelviewSelectionChannelviewViewModel> GetAssociatedFunctionViewModels(
            IEnumerable<IChannelviewModel> channelviews)
        {
            foreach (var channelview in channelviews)
            {
                var viewModel = createFunctionViewModel(channelview, treeLevel);
                if (viewModel != null)
                {
                    yield return viewModel;
                }
            }
        }

        private void UpdateFunctions(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType drops any new entries that are not channelview models.
                    var entitiesAdded = args.NewItems.OfType<IChannelviewModel>();
                    items.AddRange(GetAssociatedFunctionViewModels(entitiesAdded));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removal matches by inner Id; for example, removing a channelview whose Id.Id
                    // is 7 removes every item whose Model.Id.Id is 7. The cast holds because this
                    // provider only ever adds channelview view models.
                    var channelviewModelIds = args.OldItems
                        .OfType<IChannelviewModel>()
                        .Select(channelview => channelview.Id.Id);
                    var viewModelsToRemove = items.Where(viewModel => channelviewModelIds.Contains(((IChannelviewSelectionChannelviewViewModel)viewModel).Model.Id.Id));
                    items.RemoveRange(viewModelsToRemove);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Dissolve runs first so that the old listener is disposed before Setup
                    // re-queries the repository and subscribes again.
                    Dissolve();
                    Setup(model, treeLevel);
                    break;

                default:
                    // Move and Replace only reach this log line and leave Items unchanged.
                    Log.Debug($"The collection event {args.Action} is not recognized.");
                    break;
            }
        }

        #endregion
    }
}

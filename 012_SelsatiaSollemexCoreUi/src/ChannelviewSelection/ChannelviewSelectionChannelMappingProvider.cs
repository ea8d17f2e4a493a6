/*
 * Keeps an observable list of channel view selection items in step with the channel mapping
 * collection that the channel mapping service provides. Setup fetches the mappings, subscribes a
 * collection observer to them and fills the list with one view model per mapping. Later Add and
 * Remove changes are applied item by item, while a Reset tears everything down with Dissolve and
 * rebuilds through Setup. Dissolve clears the list and disposes the observer's listeners, so the
 * list reflects the service again only after Setup runs. A mapping for which the item factory
 * returns null is left out.
 */
namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;
    using CustomControls;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Localization;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Mvvm;
    using log4net;
    using Prism.Commands;
    using Prism.Events;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;


    /// <inheritdoc cref="IChannelviewSelectionChannelMappingProvider" />
    public class ChannelviewSelectionChannelMappingProvider : NotifyBindableBase, IChannelviewSelectionChannelMappingProvider
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelviewSelectionChannelMappingProvider));

        /// <summary>
        /// Filled only with channel mapping view models, which RemoveChannelMappingModels relies on
        /// when it casts each item.
        /// </summary>
        private readonly SelsatiaObservableCollection<IChannelviewSelectionItemViewModel> items = new SelsatiaObservableCollection<IChannelviewSelectionItemViewModel>();
        private readonly IChannelMappingService channelMappingService;
        /// <summary>
        /// Item factory; the int argument is passed as 0 at every call here, and a null result
        /// drops that mapping from the list.
        /// </summary>
        private readonly Func<IChannelMappingModel, int, IChannelviewSelectionChannelMappingViewModel> createChannelMappingViewModel;

        /// <summary>
        /// Host of the collection observer's listeners; null before the first observation and after
        /// Dissolve.
        /// </summary>
        private IWeakEventListenerHost observedChannelMappings;

        /// <inheritdoc />
        public ChannelviewSelectionChannelMappingProvider(IChannelMappingService channelMappingService, Func<IChannelMappingModel, int, IChannelviewSelectionChannelMappingViewModel> createChannelMappingViewModel)
        {
            this.channelMappingService = channelMappingService;
            this.createChannelMappingViewModel = createChannelMappingViewModel;
        }

        /// <inheritdoc />
        public IObservableCollection<IChannelviewSelectionItemViewModel> Items => this.items;

        /// <inheritdoc />
        public void Dissolve()
        {
            this.items.Clear();
            // Disposing the listeners stops changes to the old mapping collection from reaching
            // UpdateChannelMappings.
            this.observedChannelMappings?.WeakEventListenerCollection?.DisposeItemsAndClear();
            this.observedChannelMappings = null;
        }

        /// <inheritdoc />
        public void Setup()
        {
            this.SetupChannelMappings();
        }

        private void ObserveChannelMappings(IObservableCollection<IChannelMappingModel> channelMappings)
        {
            // A new host replaces any earlier one here without disposing it; only Dissolve
            // disposes a host's listeners.
            this.observedChannelMappings = new WeakEventListenerHost();
            new CollectionObserverFactory()
                .Observe(channelMappings)
                .OnChangeDo(this.UpdateChannelMappings)
                .Register(this.observedChannelMappings);
        }

        private void SetupChannelMappings()
        {
            var channelMappings = this.channelMappingService.GetChannelMappings();
            // When the service returns null, nothing is observed and the list keeps whatever it
            // held.
            if (channelMappings != null)
            {
                this.ObserveChannelMappings(channelMappings);
                this.SetupItems(channelMappings);
            }
        }

        private void AddNewChannelMappingModels(IEnumerable<IChannelMappingModel> channelMappings)
        {
            this.items.AddRange(this.GetChannelMappingViewModels(channelMappings));
        }

        private void SetupItems(IObservableCollection<IChannelMappingModel> channelMappings)
        {
            this.AddNewChannelMappingModels(channelMappings);
        }

        private void RemoveChannelMappingModels(IEnumerable<string> channelMappingIds)
        {
            // Items are matched on the model's Id.Id string, and ToArray takes a snapshot so the
            // list can be changed while the matches are removed.
            var channelMappingViewModelsToRemove = this.items
                .Where(item => channelMappingIds.Contains(((IChannelviewSelectionChannelMappingViewModel)item).Model.Id.Id))
                .ToArray();

            // RemoveRange is called only when at least one item matched.
            if (channelMappingViewModelsToRemove != null && channelMappingViewModelsToRemove.Any())
            {
                this.items.RemoveRange(channelMappingViewModelsToRemove);
            }
        }

        private IEnumerable<IChannelviewSelectionChannelMappingViewModel> GetChannelMappingViewModels(IEnumerable<IChannelMappingModel> channelMappings)
        {
            // Evaluated lazily: each model becomes a view model as AddRange enumerates the
            // sequence.
            foreach (var channelMapping in channelMappings)
            {
                var groupFunction = this.createChannelMappingViewModel.Invoke(channelMapping, 0);
                if (groupFunction != null)
                {
                    yield return groupFunction;
                }
            }
        }

        private void UpdateChannelMappings(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // OfType skips any new entry that is not a channel mapping model.
                    var newChannelMappings = args.NewItems.OfType<IChannelMappingModel>();
                    this.AddNewChannelMappingModels(newChannelMappings);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    // Removed models are reduced to their Id.Id strings. For example, removing a
                    // mapping whose Id.Id is "A" drops every list item whose model's Id.Id is "A".
                    var removedChannelMappings = args.OldItems.OfType<IChannelMappingModel>()
                        .Select(locationModel => locationModel.Id.Id);
                    this.RemoveChannelMappingModels(removedChannelMappings);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A reset carries no item details, so the list is rebuilt from the service's
                    // current collection, and the observer is subscribed again.
                    this.Dissolve();
                    this.Setup();
                    break;
                default:
                    // Replace and Move changes only write a debug log entry and leave the list
                    // unchanged.
                    Log.Debug($"The collection event {args.Action} is not recognized.");
                    break;
            }
        }
    }
}

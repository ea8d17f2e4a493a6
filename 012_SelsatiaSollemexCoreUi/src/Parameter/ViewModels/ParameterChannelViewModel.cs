/*
 * Lets the user pick a channel for a channel parameter, where the stored value is the URN that the
 * addressing scheme gives the chosen channel. The aggregator supplies the channel list on first
 * access of LocalizedValues, and the list is then cached in channels and localizedItems. Each list
 * item carries the channel, its entity name for display, its position in channels and its URN.
 * SelectedItem is resolved by matching the model's URN to a channel, then matching that channel's
 * position to an item's Index. The update command writes the selected URN back into the model, and
 * a model observer re-resolves the selection when the model changes elsewhere.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <summary>
    /// base implementation for the ChannelEditor view model
    /// </summary>
    public class ParameterChannelViewModel : ParameterViewModelBase
    {
        private readonly IChannelParameterAggregator channelParameterAggregator;
        private readonly IEntityAddressingScheme addressingScheme;
        private readonly IParameterHostBaseModel parameterHostModel;
        /// <summary>
        /// Defers GetChannels until the list is first read, so the aggregator is not queried during
        /// construction.
        /// </summary>
        private readonly Lazy<IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>>> localizedValues;
        private readonly IParameterChannelModel castedModel;
        /// <summary>
        /// Backing field; it stays null until the getter or the setter fills it.
        /// </summary>
        private StorageAndDisplayListItemNotifyViewModel<IChannelModel> selectedItem;
        /// <summary>
        /// Filled once by GetChannels, then used for index lookups by both the selection and the
        /// list items.
        /// </summary>
        private List<IChannelModel> channels;
        private IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>> localizedItems;

        /// <summary>
        /// creates an instance of <see cref="ParameterChannelViewModel"/>, by setting the given model, the value and the update command
        /// </summary>
        /// <param name="parameterHostModel"></param>
        /// <param name="model"></param>
        /// <param name="parameterService"></param>
        /// <param name="representationService"></param>
        /// <param name="localizedPackageParameterHostModel"></param>
        /// <param name="channelParameterAggregator">The channel parameter aggregator.</param>
        /// <param name="addressingScheme">The Entity Addressing Scheme</param>
        /// <param name="packageVariableResolver">The package variable replacer.</param>
        /// <param name="messageDialogCreator"></param>
        /// <param name="packageParameterFinder"></param>
        public ParameterChannelViewModel(
            IParameterHostBaseModel parameterHostModel,
            IParameterModel model,
            IParameterService parameterService,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel,
            IChannelParameterAggregator channelParameterAggregator,
            IEntityAddressingScheme addressingScheme,
            IPackageVariableResolver packageVariableResolver,
            Func<IDialogBase> messageDialogCreator,
            IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedPackageParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterHostModel = parameterHostModel;
            this.channelParameterAggregator = channelParameterAggregator;
            this.addressingScheme = addressingScheme;

            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            localizedValues = new Lazy<IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>>>(GetChannels);

            // The check uses the model parameter; the base's Model appears only in the error
            // message.
            if (model is IParameterChannelModel channelModel)
            {
                castedModel = channelModel;
                CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + Model.GetType().Name + "' could not be casted into a ChannelModel.");
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        /// <value>The selected value.</value>
        public StorageAndDisplayListItemNotifyViewModel<IChannelModel> SelectedItem
        {
            // GetDefaultSelectedItem returns null while no channel matches, and null is not
            // cached. Each read therefore repeats the lookup until a match is found or a value is
            // set.
            get => selectedItem ?? (selectedItem = GetDefaultSelectedItem());
            set
            {
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Gets the localized values.
        /// </summary>
        /// <value>The localized values.</value>
        public IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>> LocalizedValues => localizedValues.Value;

        public override string ValueTooltip => null;

        #endregion Properties

        /// <summary>
        /// Resets the selection from the model's URN, replacing whatever the user had picked.
        /// </summary>
        protected override void UpdateValueProperty()
        {
            SelectedItem = GetDefaultSelectedItem();
        }

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Sends the model's stored URN, not the pending selection, to the given hosts.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new NotifyActionPerformedEventArgs());
        }

        private void CreateObservations()
        {
            // Watches the model's Value; any change re-resolves SelectedItem.
            PropertyObserverFactory.CreateStatic<IParameterChannelModel>(castedModel, () => castedModel.Value, (changedModel) =>
            {
                UpdateValueProperty();
            }).Register(this);
        }

        private StorageAndDisplayListItemNotifyViewModel<IChannelModel> GetDefaultSelectedItem()
        {
            // Reading LocalizedValues first runs GetChannels, which fills channels, and the next
            // lines depend on that order. If the URN matches no channel, IndexOf(null) gives -1,
            // no item has that index, and the result is null. For example, channels [A, B, C] with
            // the model holding B's URN gives index 1, which selects the item whose Index is 1.
            var items = LocalizedValues;
            var urn = castedModel.Value;
            var channelModel = channels.FirstOrDefault(channel => addressingScheme.GetUrn(channel).Equals(urn));
            return items.FirstOrDefault(item => item.Index.Equals(channels.IndexOf(channelModel)));
        }

        private void DoUpdateExecute(object obj)
        {
            // Reads the field rather than the property, so no default lookup runs; with nothing
            // selected, nothing is written.
            if (selectedItem == null)
            {
                return;
            }

            var storageValue = selectedItem.StorageValue;

            // Writes the URN and calls UpdateExecute only when the selected URN differs from the
            // stored one.
            if (castedModel.Value != storageValue)
            {
                castedModel.Value = storageValue;
                UpdateExecute(obj);
            }
        }

        private IChannelModel GetSelectedChannel(StorageAndDisplayListItemNotifyViewModel<IChannelModel> item)
        {
            return channels[item.Index];
        }

        private IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>> GetChannels()
        {
            // Each cache is filled once; later calls return the same list even if the aggregator
            // would now give a different result.
            if (channels == null)
            {
                channels = channelParameterAggregator.GetChannels(parameterHostModel, castedModel).ToList();
            }

            if (localizedItems == null)
            {
                localizedItems = GetLocalizedItems().ToList();
            }

            return localizedItems;
        }

        private IEnumerable<StorageAndDisplayListItemNotifyViewModel<IChannelModel>> GetLocalizedItems()
        {
            // Iterates a copy of channels. Each index is IndexOf's first match, so a channel
            // object present twice gets the same index on both of its items.
            foreach (var channel in channels.ToArray())
            {
                yield return new StorageAndDisplayListItemNotifyViewModel<IChannelModel>(channel, () => channel.EntityName, ch => ch.EntityName, channels.IndexOf(channel), addressingScheme.GetUrn(channel));
            }
        }
    }
}

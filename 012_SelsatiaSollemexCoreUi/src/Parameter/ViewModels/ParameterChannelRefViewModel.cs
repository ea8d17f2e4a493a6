/*
 * View model for a parameter whose value points at a channel reference; it lets the user pick it
 * from the channel refs available to a component host. Each entry wraps the entity hosting the
 * channel behind a channel ref. A channel on a subcomponent is listed under its enclosing
 * component, and its name is shown. SelectedItem is derived by matching the model's Value against
 * the entries' storage values. Changes to Value reset the selection through a property
 * observation. The update command writes the selection back into the model before running the base
 * update. UpdateSelectionRange refreshes the entry list in place by diffing storage values.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;
    using log4net;

    public class ParameterChannelRefViewModel : ParameterViewModelBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterChannelRefViewModel));
        private readonly IChannelRefParameterAggregator channelRefParameterAggregator;
        private readonly IEntityAddressingScheme addressingScheme;
        private readonly IParameterHostBaseModel parameterHostModel;
        private readonly IComponentService componentService;
        private readonly IChannelRefService channelRefService;
        private readonly IChannelService channelService;
        /// <summary>
        /// Created once and kept for the life of the view model. UpdateLocalizationValues edits
        /// this instance in place, so anything bound to LocalizedValues keeps the same source.
        /// </summary>
        private readonly SelsatiaObservableCollection<StorageAndDisplayListItemNotifyViewModel<IEntityModel>> localizedValues;
        private readonly IParameterChannelRefModel castedModel;
        /// <summary>
        /// Stays null until first read. It also stays null when the model's Value matches no entry,
        /// in which case the getter searches again on every read.
        /// </summary>
        private StorageAndDisplayListItemNotifyViewModel<IEntityModel> selectedItem;

        public ParameterChannelRefViewModel(IParameterHostBaseModel parameterHostModel, IParameterModel model, IParameterService parameterService, IComponentService componentService, IChannelRefService channelRefService, IChannelService channelService, IRepresentationService representationService, Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel, IChannelRefParameterAggregator channelRefParameterAggregator, IEntityAddressingScheme addressingScheme, IPackageVariableResolver packageVariableResolver, Func<IDialogBase> messageDialogCreator, IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedPackageParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterHostModel = parameterHostModel;
            this.componentService = componentService;
            this.channelRefService = channelRefService;
            this.channelService = channelService;
            this.channelRefParameterAggregator = channelRefParameterAggregator;
            this.addressingScheme = addressingScheme;
            // CanUpdate always returns true, so the command is always enabled. DoUpdateExecute
            // decides whether anything actually happens.
            this.UpdateCommand = new RelayCommand(this.DoUpdateExecute, this.CanUpdate);

            // Fills the entries once at construction. Later refreshes only happen through
            // UpdateSelectionRange.
            this.localizedValues =
                ReceiveLocalizationValues(
                    parameterHostModel,
                    model,
                    this.channelRefParameterAggregator,
                    channelRefService,
                    channelService,
                    componentService,
                    this.addressingScheme);

            // castedModel must be set before CreateObservations and before any read of
            // SelectedItem, since both dereference it.
            if (this.Model is IParameterChannelRefModel castedModel)
            {
                this.castedModel = castedModel;
                this.CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + this.Model.GetType().Name + "' could not be casted into a ChannelRefModel.");
            }
        }

        public StorageAndDisplayListItemNotifyViewModel<IEntityModel> SelectedItem
        {
            get
            {
                // Caches the first non-null match. Returns null when no entry has a storage value
                // equal to the model's Value.
                return this.selectedItem ?? (this.selectedItem = this.GetDefaultSelectedItem());
            }

            set
            {
                this.selectedItem = value;
                // Raises the notification even when the same item is assigned again.
                this.RaisePropertyChanged(nameof(this.SelectedItem));
            }
        }

        public IEnumerable<StorageAndDisplayListItemNotifyViewModel<IEntityModel>> LocalizedValues => this.localizedValues;

        public override string ValueTooltip
        {
            get
            {
                // We don't need any tooltip.
                return null;
            }
        }

        public void UpdateSelectionRange()
        {
            this.UpdateLocalizationValues();
        }

        protected override void UpdateValueProperty()
        {
            // Invoked by the observation on castedModel.Value. It re-derives the selection from
            // the stored value, which replaces any pick the user has not yet written back.
            this.SelectedItem = this.GetDefaultSelectedItem();
        }

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Adopts the value stored in the model, not the current SelectedItem. A selection only
            // reaches the hosts after DoUpdateExecute has copied it into the model.
            this.ActionMessage = this.ParameterService.UpdateParameterValue(hosts, this.Model, this.castedModel.Value, this.Model.Adoptable);
            this.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Adopted));
        }

        private static SelsatiaObservableCollection<StorageAndDisplayListItemNotifyViewModel<IEntityModel>> ReceiveLocalizationValues(IParameterHostBaseModel parameterHost, IParameterModel parameter, IChannelRefParameterAggregator channelRefParameterAggregator, IChannelRefService channelRefService, IChannelService channelService, IComponentService componentService, IEntityAddressingScheme addressingScheme)
        {
            IList<StorageAndDisplayListItemNotifyViewModel<IEntityModel>> localizedValues = new List<StorageAndDisplayListItemNotifyViewModel<IEntityModel>>();

            // The counter is shared through ref with CreateDisplayObject, so entries are numbered
            // in the order they are added. Skipped channel refs consume no number. For refs A, B
            // and C where B has no associated channel, A gets 0 and C gets 1.
            int index = 0;
            var genericParameter = parameter as IGenericParameterChannelRefModel;
            // Any host that is not a component yields an empty collection and only a debug log
            // entry.
            if (parameterHost is IComponentModelBase genericComponent)
            {
                foreach (IChannelRefModel channelRef in channelRefParameterAggregator.GetChannelRefs(genericComponent, genericParameter))
                {
                    var associatedChannel = channelRefService.GetAssociatedChannel(channelRef);
                    if (associatedChannel != null)
                    {
                        localizedValues.Add(
                            CreateDisplayObject(addressingScheme, channelService, componentService, ref index, channelRef, associatedChannel));
                    }
                }
            }
            else
            {
                Log.Debug($"The Channel Ref Parameter implementation supports only generic components. The type {parameter.GetType().Name} from object {parameterHost.EntityName} is not supported.");
            }

            var selsatiaObservableCollection = new SelsatiaObservableCollection<StorageAndDisplayListItemNotifyViewModel<IEntityModel>>(localizedValues);
            return selsatiaObservableCollection;
        }

        private static StorageAndDisplayListItemNotifyViewModel<IEntityModel> CreateDisplayObject(IEntityAddressingScheme addressingScheme, IChannelService channelService, IComponentService componentService, ref int index, IChannelRefModel channelRef, IChannelModel channel)
        {
            string channelRefUrn = addressingScheme.GetUrn(channelRef);
            // The "as" cast yields null when the channel's host is not an IEntityModel.
            var channelHost = channelService.GetHostofChannel(channel) as IEntityModel;

            // A channel on a subcomponent is attributed to the component hosting that
            // subcomponent.
            if (channelHost is ISubComponentModel subcomponent)
            {
                channelHost = componentService.GetHostComponent(subcomponent);
            }

            // index++ passes the current number and advances the caller's counter for the next
            // entry.
            return new StorageAndDisplayListItemNotifyViewModel<IEntityModel>(channelHost, () => channelHost.EntityName, host => host.EntityName, index++, channelRefUrn);
        }

        private void CreateObservations()
        {
            // Registered against this view model, so any change of castedModel.Value calls
            // UpdateValueProperty.
            PropertyObserverFactory
                .CreateStatic(
                    this.castedModel,
                    nameof(this.castedModel.Value),
                    (IParameterChannelRefModel changedModel) => this.UpdateValueProperty())
                .Register(this);
        }

        private void UpdateLocalizationValues()
        {
            var updatedLocalizationValues = ReceiveLocalizationValues(this.parameterHostModel, this.Model, this.channelRefParameterAggregator, this.channelRefService, this.channelService, this.componentService, this.addressingScheme)
                .ToArray();

            // Existing entries with no counterpart in the fresh list, compared by StorageValue.
            // SingleOrDefault throws if two fresh entries share a storage value, so storage values
            // must be unique.
            var itemsToRemove = this.LocalizedValues
                .Where(existingValue => updatedLocalizationValues.SingleOrDefault(
                    entity => entity.StorageValue.Equals(existingValue.StorageValue)) == null)
                .ToArray();
            // Only entries with genuinely new storage values are added. Retained entries keep
            // their existing instances and positions, and new ones are appended at the end.
            var itemsToAdd = updatedLocalizationValues
                .Where(updatedLocalizationValue => this.LocalizedValues.SingleOrDefault(
                    entity => entity.StorageValue.Equals(updatedLocalizationValue.StorageValue)) == null)
                .ToArray();
            this.localizedValues.RemoveRange(itemsToRemove);
            this.localizedValues.AddRange(itemsToAdd);

            // Renumbers after the diff so indexes stay contiguous. For example, from X0, Y1, Z2,
            // removing Y and adding W gives X0, Z1, W2.
            int index = 0;
            this.localizedValues.ForEach(value => value.Index = index++);

            // The field is set directly to skip the setter's notification. Both notifications are
            // then raised together once the collection is consistent.
            this.selectedItem = this.GetDefaultSelectedItem();
            this.RaisePropertyChanged(nameof(this.LocalizedValues));
            this.RaisePropertyChanged(nameof(this.SelectedItem));
        }

        private StorageAndDisplayListItemNotifyViewModel<IEntityModel> GetDefaultSelectedItem()
        {
            return this.localizedValues.SingleOrDefault(value => value.StorageValue == this.castedModel.Value);
        }

        private void DoUpdateExecute(object obj)
        {
            // Nothing is written or adopted when the selection equals the stored value.
            // Nothing is done either while no entry is selected.
            if (this.SelectedItem != null && this.castedModel.Value != this.SelectedItem.StorageValue)
            {
                // Value is set before UpdateExecute runs. Code reading castedModel.Value during
                // that run, AdoptValueForHosts included, therefore sees the new selection.
                this.castedModel.Value = this.SelectedItem.StorageValue;
                this.UpdateExecute(obj);
            }
        }
    }
}

/*
 * Edits one alarm-system input channel: its name, logical name, contact type, enabled state and
 * selected alarm event. The constructor builds the event view models and leaves out the burglar
 * event for wireless technical contact channels. It then syncs their check marks with
 * Model.SelectedEvents and observes the model's contact type and selected events.
 * CanExecuteUpdateCommand checks the same conditions that ExecuteUpdateCommand acts on. The update
 * copies each changed, error-free field to the model, collects change-log parameters and saves
 * once through ChannelService. Choosing an event saves at once and replaces the selection with
 * that single event.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using static System.String;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class InputConfigDetailsViewModel : IoConfigDetailsViewModelBase<IInputChannelModel>, IInputConfigDetailsViewModel
    {
        /// <summary>
        /// Fixed at construction; false only for wireless technical contact channels.
        /// </summary>
        private readonly bool supportsBurglarAlarmEvent;

        public InputConfigDetailsViewModel(
            IInputChannelModel model,
            IChannelService channelService,
            IPropertyValidator nameValidator)
        : base(model, channelService, nameValidator)
        {
            supportsBurglarAlarmEvent = Model is IWirelessTechnicalContactChannelModel == false;
            GroupName = Properties.Resources.Inputs;
            ContactType = model.InputContactType;

            Events = AlarmEventFactory.CreateViewModels(
                supportsBurglarAlarmEvent
                    ? AlarmEventFactory.AlarmEvents
                    : AlarmEventFactory.AlarmEvents.Where(evt => evt != AlarmEvent.Burglar).ToArray()).ToList();

            // Sets the initial check marks before the observers are registered.
            OnSelectedEventsChanged();

            PropertyObserverFactory.CreateStatic(Model, () => Model.InputContactType, (_) => UpdateContactType()).Register(this);

            // Fires on any change to SelectedEvents, including the one made in
            // ExecuteChangeEventCommand, and re-syncs the check marks and the magnetic-contact
            // visibility.
            new CollectionObserverFactory()
                .Observe(Model.SelectedEvents)
                .OnChangeDo(_ => OnSelectedEventsChanged())
                .Register(this);
        }

        public bool DisplayEnableCheckBox => Model is IWirelessTechnicalContactChannelModel == false;

        public bool DisplayMagneticContactProperties
        {
            get
            {
                if (supportsBurglarAlarmEvent)
                {
                    // Single looks up the burglar entry in Events; the magnetic-contact properties
                    // show only while that identifier is selected on the model.
                    return Model.SelectedEvents.Contains(Events.Single(alarmEvent => alarmEvent.Identifier.Equals(AlarmEventFactory.GetUniqueName(AlarmEvent.Burglar))).Identifier);
                }

                return false;
            }
        }

        public string Icon1ResourceKey => "SelsatiaIconDeviceInput";

        /// <summary>
        /// Any contact type other than NormallyClosed gets the normally-opened text.
        /// </summary>
        public string ThenActionText => ContactType != IoContactType.NormallyClosed
            ? Properties.Resources.InputConfigThenActionNormallyOpened
            : Properties.Resources.InputConfigThenActionNormallyClosed;

        /// <summary>
        /// Returns null when the model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class => Model as T;

        protected override bool CanExecuteUpdateCommand(object obj)
        {
            // Any bool argument enables the command whether or not something has changed.
            if (obj is bool)
            {
                return true;
            }

            // A field counts as pending only when it differs from the model and has no validation
            // errors; Enabled has no validation check.
            if (ContactType != Model.InputContactType && !ErrorsContainer.GetErrors(() =>ContactType).Any())
            {
                return true;
            }

            if (Name != Model.EntityName && !ErrorsContainer.GetErrors(() => Name).Any())
            {
                return true;
            }

            if (LogicalName != Model.LogicalName && !ErrorsContainer.GetErrors(() => LogicalName).Any())
            {
                return true;
            }

            if (Enabled != Model.Enabled)
            {
                return true;
            }

            return false;
        }

        protected override void ExecuteChangeEventCommand(object obj)
        {
            // Acts only on an event view model whose IsChecked is false; any other argument does
            // nothing.
            if (obj is IAlarmEventViewModel viewModel && viewModel.IsChecked == false)
            {
                // Captured before the update: the first currently selected event, or Empty with
                // the flag false when none is selected.
                var oldSettingLocalizationElement = new LocalizationElement(Model.SelectedEvents.Any() ? AlarmEventFactory.GetHistoryResource(Model.SelectedEvents.First()) : Empty, Model.SelectedEvents.Any());
                var newSettingLocalizationElement = new LocalizationElement(AlarmEventFactory.GetHistoryResource(viewModel.Identifier), true);
                var entityNameLocalizationElement = new LocalizationElement(Model.EntityName, false);

                // Replaces the whole selection with this one identifier, which also triggers the
                // collection observer.
                Model.SelectedEvents.Update(new[] { viewModel.Identifier });
                ChannelService.UpdateAndSaveChannel(
                    Model,
                    "ChangeLogInputChannelChangeEvent",
                    oldSettingLocalizationElement,
                    newSettingLocalizationElement,
                    entityNameLocalizationElement);
                RaisePropertyChanged(() => DisplayMagneticContactProperties);
            }
        }

        protected override void ExecuteUpdateCommand(object obj)
        {
            var cognitiveServiceKey = "ChangeLogInputChannelChanged";
            var changeLogParameters = new List<LocalizationElement>();

            if (ContactType != Model.InputContactType && !ErrorsContainer.GetErrors(() => ContactType).Any())
            {
                Model.InputContactType = ContactType;
                // Every changed field appends three parameters (Enabled appends two) to one flat
                // list in branch order. For example, renaming "A" to "B" and changing the logical
                // name to "L" gives A, ChangeLogItemEntityName, B, B, ChangeLogItemLogicalName, L.
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
                changeLogParameters.Add(new LocalizationElement("AlarmSystemInputChannelContactType", true));
                changeLogParameters.Add(new LocalizationElement("AlarmSystemInput" + Model.InputContactType, true));
            }

            if (Name != Model.EntityName && !ErrorsContainer.GetErrors(() => Name).Any())
            {
                // The old name is kept so the log can show both the old and the new name.
                var oldEntityName = Model.EntityName;
                Model.EntityName = Name;
                changeLogParameters.Add(new LocalizationElement(oldEntityName, false));
                changeLogParameters.Add(new LocalizationElement("ChangeLogItemEntityName", true));
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
            }

            if (LogicalName != Model.LogicalName && !ErrorsContainer.GetErrors(() => LogicalName).Any())
            {
                Model.LogicalName = LogicalName;
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
                changeLogParameters.Add(new LocalizationElement("ChangeLogItemLogicalName", true));
                changeLogParameters.Add(new LocalizationElement(Model.LogicalName, false));
            }

            if (Enabled != Model.Enabled)
            {
                // Visible is always set to the same value as Enabled.
                Model.Enabled = Model.Visible = Enabled;
                // An Enabled change switches the key even when other fields changed in the same
                // call; their parameters stay in the list.
                cognitiveServiceKey = "ChangeLogAlarmSystemInputEnabledChanged";
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
                changeLogParameters.Add(new LocalizationElement(Model.Enabled ? "ChangeLogAlarmSystemChannelEnabledText" : "ChangeLogAlarmSystemChannelDisabledText", true));
            }

            // Runs even when nothing changed, and then passes an empty parameter array.
            ChannelService.UpdateAndSaveChannel(
                Model,
                cognitiveServiceKey,
                changeLogParameters.ToArray());
        }

        private void OnSelectedEventsChanged()
        {
            Events.Foreach(@event => @event.IsChecked = Model.SelectedEvents.Contains(@event.Identifier));
            RaisePropertyChanged(() => DisplayMagneticContactProperties);
        }

        private void UpdateContactType()
        {
            // Overwrites any pending local contact-type edit with the model's value.
            ContactType = Model.InputContactType;
            RaisePropertyChanged(() => ThenActionText);
        }
    }
}

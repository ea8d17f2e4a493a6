using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// Details of an output of the alarm device or of a wireless I/O module: the event groups that switch it, its
    /// contact type and how long it stays switched.
    /// </summary>
    public class OutputConfigDetailsViewModel : IoConfigDetailsViewModelBase<IOutputChannelModel>, IOutputConfigDetailsViewModel
    {
        public OutputConfigDetailsViewModel(
            IOutputChannelModel model,
            bool isDeviceOutput,
            IChannelService channelService,
            IPropertyValidator nameValidator)
            : base(model, channelService, nameValidator)
        {
            ShowNormalyOpen = isDeviceOutput;
            GroupName = Properties.Resources.Outputs;
            ContactType = model.OutputContactType;
            UseDuration = model.UseDuration;
            Duration = model.Duration.ToString();
            Events = AlarmEventGroupFactory.CreateOutputViewModels();
            UpdateUseDurationCommand = new RelayCommand(_ => SaveDuration("ChangeLogAlarmSystemOutputUseDurationChanged"));
            UpdateDurationCommand = new RelayCommand(_ => SaveDuration("ChangeLogAlarmSystemOutputDurationChanged"), _ => !ErrorsContainer.GetErrors(() => Duration).Any());
            OnSelectedEventsChanged();

            new CollectionObserverFactory()
                .Observe(Model.SelectedEvents)
                .OnChangeDo(_ => OnSelectedEventsChanged())
                .Register(this);
        }

        public ICommand UpdateUseDurationCommand { get; }

        public ICommand UpdateDurationCommand { get; }

        public bool ShowNormalyOpen { get; }

        public bool EnableUseDuration => Enabled;

        public bool UseDuration
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// A whole number of seconds; anything else is an error on the property and is not saved.
        /// </summary>
        public string Duration
        {
            get => Get<string>();
            set
            {
                Set(value);
                ErrorsContainer.ClearErrors(() => Duration);
                if (!int.TryParse(value, out var seconds) || seconds < 0)
                {
                    ErrorsContainer.SetErrors(() => Duration, new List<string> { Selsatia.Sollemex.Resources.Resources.ValueInvalid });
                }
            }
        }

        public string Icon1ResourceKey => "SelsatiaIconDeviceOutput";

        public string ThenActionText => ContactType != IoContactType.NormallyClosed
            ? Properties.Resources.OutputConfigThenActionNormallyOpened
            : Properties.Resources.OutputConfigThenActionNormallyClosed;

        public T GetModel<T>() where T : class => Model as T;

        protected override bool CanExecuteUpdateCommand(object obj)
        {
            return obj is bool
                   || ContactType != Model.OutputContactType
                   || (Name != Model.EntityName && !ErrorsContainer.GetErrors(() => Name).Any())
                   || (LogicalName != Model.LogicalName && !ErrorsContainer.GetErrors(() => LogicalName).Any())
                   || Enabled != Model.Enabled;
        }

        /// <summary>
        /// An output can be switched by several event groups: a click adds the group or takes it away.
        /// </summary>
        protected override void ExecuteChangeEventCommand(object obj)
        {
            if (obj is IAlarmEventViewModel viewModel)
            {
                var selected = Model.SelectedEvents.ToList();
                if (selected.Contains(viewModel.Identifier))
                {
                    selected.Remove(viewModel.Identifier);
                }
                else
                {
                    selected.Add(viewModel.Identifier);
                }

                Model.SelectedEvents.Update(selected);
                ChannelService.UpdateAndSaveChannel(
                    Model,
                    "ChangeLogOutputChannelChangeEvent",
                    new LocalizationElement(AlarmEventGroupFactory.GetHistoryResource(viewModel.Identifier), true),
                    new LocalizationElement(Model.EntityName, false));
            }
        }

        protected override void ExecuteUpdateCommand(object obj)
        {
            var changeLogParameters = new List<LocalizationElement>();
            if (ContactType != Model.OutputContactType)
            {
                Model.OutputContactType = ContactType;
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
                changeLogParameters.Add(new LocalizationElement("AlarmSystemOutputChannelContactType", true));
                changeLogParameters.Add(new LocalizationElement("AlarmSystemOutput" + Model.OutputContactType, true));
            }

            if (Name != Model.EntityName && !ErrorsContainer.GetErrors(() => Name).Any())
            {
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
                Model.Enabled = Model.Visible = Enabled;
                changeLogParameters.Add(new LocalizationElement(Model.EntityName, false));
                changeLogParameters.Add(new LocalizationElement(Model.Enabled ? "ChangeLogAlarmSystemChannelEnabledText" : "ChangeLogAlarmSystemChannelDisabledText", true));
                RaisePropertyChanged(nameof(EnableUseDuration));
            }

            ChannelService.UpdateAndSaveChannel(Model, "ChangeLogOutputChannelChanged", changeLogParameters.ToArray());
            RaisePropertyChanged(nameof(ThenActionText));
        }

        private void SaveDuration(string changeLogKey)
        {
            Model.UseDuration = UseDuration;
            if (int.TryParse(Duration, out var seconds) && seconds >= 0)
            {
                Model.Duration = seconds;
            }

            ChannelService.UpdateAndSaveChannel(Model, changeLogKey, new LocalizationElement(Model.EntityName, false));
        }

        private void OnSelectedEventsChanged()
        {
            Events.Foreach(@event => @event.IsChecked = Model.SelectedEvents.Contains(@event.Identifier));
        }
    }
}

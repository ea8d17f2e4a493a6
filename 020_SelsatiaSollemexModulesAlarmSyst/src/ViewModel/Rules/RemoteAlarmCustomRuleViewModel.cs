/*
 * Exposes one user-defined remote alarm rule model for editing: its name, priority, selected alarm
 * events and targets. Edits reach the model through commands. Event toggles change SelectedEvents
 * and are sent on with UpdateEventsList. Name edits are first checked into ErrorsContainer and
 * only written by UpdateCommand. Target edits are written by UpdateTargetCommand. Changes made on
 * the model flow back through static property observers registered in the constructor, which
 * refresh the name, priority and event check marks. Targets are built on first access, and each
 * target's IsChecked is observed so SelectedTarget follows the most recently checked one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    public class RemoteAlarmCustomRuleViewModel : RemoteAlarmRuleViewModelBase<IRemoteAlarmCustomRuleModel>, IRemoteAlarmCustomRuleViewModel
    {
        private readonly IPropertyValidator namePropertyValidator;

        private readonly Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>> targets;

        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;

        private readonly IFocusSelectionBuffer selectionBuffer;

        private string name;
        public RemoteAlarmCustomRuleViewModel(IRemoteAlarmCustomRuleModel model, IRemoteAlarmRuleService remoteAlarmRuleService, IRemoteAlarmRuleTargetViewModelFactory ruleTargetViewModelFactory, IPropertyObserverFactory propertyObserverFactory, IPropertyValidator namePropertyValidator, IAlarmSystemSettingsService alarmSystemSettingsService, IFocusSelectionBuffer selectionBuffer) : base(remoteAlarmRuleService, model)
        {
            // Event groups are ordered by Section as an int, then by UiSortIndex within a section.
            // Events is a deferred LINQ query rather than a materialized list.
            Events = AlarmEventGroupFactory.CreateUserRuleViewModels()
                .Cast<IAlarmEventGroupViewModel>()
                .OrderBy(aeg => (int)aeg.Section)
                .ThenBy(aeg => aeg.UiSortIndex);
            // Runs before the other fields are assigned, which works because it only needs Model
            // from the base constructor and Events from the line above; it sets the initial check
            // marks from the model.
            OnSelectedEventsChanged();
            this.namePropertyValidator = namePropertyValidator;
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            this.selectionBuffer = selectionBuffer;
            UpdateCommand = new RelayCommand(ExecuteUpdateCommand, CanExecuteUpdateCommand);
            UpdateTargetCommand = new RelayCommand(ExecuteUpdateTarget, CanExecuteUpdateTarget);
            ChangeEventCommand = new RelayCommand(ExecuteChangeEventCommand);
            RenameCommand = new RelayCommand(SelectNameTextBox, _ => true);
            // The factory runs on the first read of Targets, not here, so the rule service is not
            // asked for targets until the view needs them.
            targets = new Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>>(() =>
            {
                var viewModels = new ObservableCollection<IRemoteAlarmRuleTargetViewModel>();
                foreach (var ruleTarget in RemoteAlarmRuleService.GetRuleTargets(Model))
                {
                    // Each target view model is bound to both the primary and the alternative
                    // target association collections of the rule.
                    var ruleTargetViewModel = ruleTargetViewModelFactory.CreateViewModel(ruleTarget, model, new[] { QualifiedName.AlarmSystemRule2TargetsAssociationCollection, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection });
                    viewModels.Add(ruleTargetViewModel);
                    // Every target is watched for IsChecked changes, which HandleTargetChanged
                    // uses to move SelectedTarget.
                    propertyObserverFactory.Create(ruleTargetViewModel, () => ruleTargetViewModel.IsChecked, HandleTargetChanged)
                        .Register(this);
                }
                // Starts with the first checked target, or null when none is checked.
                SelectedTarget = viewModels.FirstOrDefault(tm => tm.IsChecked);
                return viewModels;
            });
            GroupName = Resources.Resources.AlarmSystemCustomRulesGroupName;
            // name holds the edited, possibly unsaved or invalid, value; it differs from
            // Model.EntityName until UpdateCommand writes it.
            name = Model.EntityName;
            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, ignore => UpdateNameProperty(), false)
                .Register(this);
            PropertyObserverFactory.CreateStatic(Model, () => Model.Priority, ignore => RaisePropertyChanged(nameof(Priority)), false)
                .Register(this);
            PropertyObserverFactory.CreateStatic(Model, () => Model.SelectedEvents,
                    ignore => OnSelectedEventsChanged(), false)
                .Register(this);
        }

        public string GroupName { get; }
        public ICommand RenameCommand { get; }
        public ICommand ChangeEventCommand { get; }
        public IEnumerable<IAlarmEventViewModel> Events { get; }
        public IIdObject Id => Model.Id;

        public string Name
        {
            get => name;
            set
            {
                // The value is kept even when invalid; the outcome lives in ErrorsContainer, which
                // blocks saving.
                name = value;
                ValidateName(value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Priority => Model.Priority.ToString(CultureInfo.InvariantCulture);

        public IRemoteAlarmRuleTargetViewModel SelectedTarget
        {
            get => Get<IRemoteAlarmRuleTargetViewModel>();
            set => Set(value);
        }

        public ObservableCollection<IRemoteAlarmRuleTargetViewModel> Targets => targets.Value;

        public ICommand UpdateCommand { get; }

        public ICommand UpdateTargetCommand { get; }

        public string HelpChapter => "main/AlarmSystem/RemotAlarm_Own.htm";

        public bool IsNameReadOnly => false;

        /// <summary>
        /// Writes a pending valid rename, writes the selected target, then reloads the name from
        /// the model. An invalid edit is therefore thrown away: renaming "A" to "" records an
        /// error, ShouldSave is false, and UpdateNameProperty puts "A" back and clears the error.
        /// </summary>
        public void UpdateDetailView()
        {
            UpdateCommand.Execute(null);
            UpdateTargetCommand.Execute(SelectedTarget);
            UpdateNameProperty();
        }

        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        private void ExecuteChangeEventCommand(object obj)
        {
            // Arguments that are not event view models are ignored.
            var viewModel = obj as IAlarmEventViewModel;
            if (viewModel is not null)
            {
                // IsChecked is read as the state before the click: unchecked means the event is
                // being selected, checked means it is being deselected.
                if (!viewModel.IsChecked)
                {
                    Model.SelectedEvents.Add(viewModel.Identifier);
                }
                else
                {
                    Model.SelectedEvents.Remove(viewModel.Identifier);
                }
                RemoteAlarmRuleService.UpdateEventsList(Model);
            }
        }
        /// <summary>
        /// Saving needs both a changed name and no recorded name errors.
        /// </summary>
        private bool ShouldSave() => Model.EntityName != name && ErrorsContainer.GetErrors(() => Name).Any() != true;

        private void ExecuteUpdateCommand(object obj)
        {
            if (!ShouldSave())
            {
                return;
            }
            if (ErrorsContainer.GetErrors(() => Name).Any() != true)
            {
                Model.EntityName = name;
            }
            // Persists the rule after its name has been written to the model.
            RemoteAlarmRuleService.UpdateRule(Model);
        }

        /// <summary>
        /// Same test as ShouldSave, so the command is enabled only while a valid rename is pending.
        /// </summary>
        private bool CanExecuteUpdateCommand(object obj) =>
            Model.EntityName != name && ErrorsContainer.GetErrors(() => Name).Any() != true;

        private void ExecuteUpdateTarget(object obj) => (obj as IRemoteAlarmRuleTargetViewModel)?.UpdateModel();

        /// <summary>
        /// A null or non-target argument makes the command unavailable.
        /// </summary>
        private bool CanExecuteUpdateTarget(object obj) =>
            (obj as IRemoteAlarmRuleTargetViewModel)?.ValidateUpdatable() == true;

        private void HandleTargetChanged(INotifyPropertyChanged args)
        {
            // Only a target becoming checked moves the selection; unchecking leaves SelectedTarget
            // unchanged.
            if (args is IRemoteAlarmRuleTargetViewModel model && model.IsChecked)
            {
                SelectedTarget = model;
            }
        }

        private void ValidateName(string newName)
        {
            IList<string> errors = new List<string>();
            // Old errors are cleared first, so a corrected name leaves no error behind.
            ErrorsContainer.ClearErrors(() => Name);
            if (string.IsNullOrEmpty(newName))
            {
                errors.Add(Resources.Resources.RemoteAlarmValidationNameIsEmpty);
            }
            else
            {
                // The uniqueness check compares newName with the EntityName of the rules for the
                // current sub-device, also passing this rule's model. At most one error is ever
                // recorded.
                if (namePropertyValidator.Validate(RemoteAlarmRuleService.GetRules(alarmSystemSettingsService.GetSubDevice()), Model, m => m.EntityName, newName) != true)
                {
                    errors.Add(Resources.Resources.RemoteAlarmValidationNameAlreadyExists);
                }
            }

            if (errors.Any())
            {
                ErrorsContainer.SetErrors(() => Name, errors);
            }
        }

        private void SelectNameTextBox(object obj)
        {
            // Stores this rule's Id in the shared focus buffer; that is all the rename command
            // does here.
            selectionBuffer.Id = Model.Id;
        }

        private void UpdateNameProperty()
        {
            ErrorsContainer.ClearErrors(() => Name);
            // Discards any unsaved edit and takes the model's name again.
            name = Model.EntityName;
            this.RaisePropertyChanged(() => Name, RaisePropertyChanged);
        }

        private void OnSelectedEventsChanged()
        {
            // Each event's check mark is set from whether its Identifier is in the model's
            // SelectedEvents.
            Events.Foreach(@event => @event.IsChecked = Model.SelectedEvents.Contains(@event.Identifier));
        }
    }
}

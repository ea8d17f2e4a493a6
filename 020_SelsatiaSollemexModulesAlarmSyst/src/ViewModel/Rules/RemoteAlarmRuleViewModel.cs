/*
 * Handles one remote alarm rule in the UI: its editable name, the alarm events that trigger it and
 * its list of targets. The constructor builds the event view models and wires commands, and it
 * watches the model so that outside changes to the name or priority reach the view. Targets are
 * built lazily on first access, and a watcher on each target's IsChecked keeps SelectedTarget
 * pointing at the checked one. A name edit is validated at once but is written back to the model
 * and saved through the rule service only when UpdateCommand runs. Event toggles are written to
 * the model and saved right away.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;

using Microsoft.Practices.Prism.Events;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    public class RemoteAlarmRuleViewModel : ValidatableBindableBase, IRemoteAlarmRuleViewModel
    {
        private readonly IEnumerable<IAlarmEventViewModel> events;
        private readonly IRemoteAlarmRuleModel model;
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly IEventAggregator eventAggregator;
        private readonly IPropertyValidator namePropertyValidator;
        private readonly Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>> targets;
        /// <summary>
        /// Holds the model observers so they live as long as this view model.
        /// </summary>
        private readonly IList<PropertyObserver<INotifyPropertyChanged>> propertyObserverList = new List<PropertyObserver<INotifyPropertyChanged>>();
        private string name;
        private IAlarmSystemProjectPartService alarmSystemProjectPartService;

        public RemoteAlarmRuleViewModel(IRemoteAlarmRuleModel model,
                                        IAlarmEvents alarmEvents,
                                        IRemoteAlarmRuleService remoteAlarmRuleService,
                                        IRemoteAlarmRuleTargetViewModelFactory ruleTargetViewModelFactory,
                                        IPropertyObserverFactory propertyObserverFactory,
                                        IEventAggregator eventAggregator,
                                        IPropertyValidator namePropertyValidator, 
                                        IAlarmSystemProjectPartService alarmSystemProjectPartService)
        {
            SymbiontCollection = new WeakEventListenerCollection();

            this.model = model;
            // Only these eight alarm events are offered for a remote alarm rule.
            events = alarmEvents.Create(model, AlarmEvent.Fire, AlarmEvent.Medical, AlarmEvent.Vital,
                                        AlarmEvent.TechnicalAlarm, AlarmEvent.Sabotage, AlarmEvent.SystemTrouble,
                                        AlarmEvent.ArmAway, AlarmEvent.Disarm);

            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.eventAggregator = eventAggregator;
            this.namePropertyValidator = namePropertyValidator;
            this.alarmSystemProjectPartService = alarmSystemProjectPartService;

            UpdateCommand = new RelayCommand(ExecuteUpdateCommand, CanExecuteUpdateCommand, false);
            UpdateTargetCommand = new RelayCommand(ExecuteUpdateTarget, CanExecuteUpdateTarget, false);
            ChangeEventCommand = new RelayCommand(ExecuteChangeEventCommand, false);

            RenameCommand = new RelayCommand(SelectNameTextBox, _ => true, false);

            // Loading targets queries the rule service, so this is done on the first read of
            // Targets and not in the constructor.
            targets = new Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>>(() =>
                {
                    var targetList = new ObservableCollection<IRemoteAlarmRuleTargetViewModel>();

                    foreach (var target in remoteAlarmRuleService.GetRuleTargets(Model))
                    {
                        var ruleTargetViewModel = ruleTargetViewModelFactory.CreateViewModel(target, model);
                        targetList.Add(ruleTargetViewModel);

                        // Each target's IsChecked change is sent to HandleTargetChanged, so
                        // checking a target makes it the selected one.
                        var propertyObserver = propertyObserverFactory.Create(ruleTargetViewModel,
                                                                              () => ruleTargetViewModel.IsChecked,
                                                                              HandleTargetChanged);

                        propertyObserver.Register(this);
                    }

                    // SelectedTarget starts as the first checked target, or null if none is
                    // checked.
                    SelectedTarget = targetList.FirstOrDefault(tm => tm.IsChecked);

                    return targetList;
                });

            // The editable name starts as a copy of the model name; the two differ only while an
            // edit is unsaved.
            name = Model.EntityName;

            propertyObserverList.Add(propertyObserverFactory.Create(Model,
                                                                    () => Model.EntityName,
                                                                    ignore => { UpdateName(); }));

            // The expression names the Priority property, so bindings to the Priority string
            // refresh when the model's priority changes.
            propertyObserverList.Add(propertyObserverFactory.Create(Model,
                                                                    () => Model.Priority,
                                                                    ignore => { RaisePropertyChanged(() => model.Priority); }));
       }

        public ICommand RenameCommand { get; private set; }

        public ICommand ChangeEventCommand { get; private set; }

        public ICommand DecreasePriorityCommand { get; private set; }

        public IEnumerable<IAlarmEventViewModel> Events {
            get { return events; }
        }

        public IIdObject Id {
            get { return Model.Id; }
        }

        public ICommand IncreasePriorityCommand { get; private set; }

        public IRemoteAlarmRuleModel Model {
            get { return model; }
        }

        public string Name {
            get { return name; }
            // The value is stored even when it is invalid, so the box keeps what the user typed
            // and the error is shown through ErrorsContainer.
            set {
                name = value;
                ValidateName(value);

                RaisePropertyChanged(() => Name);
            }
        }

        public string Priority {
            // The numeric priority is exposed as text for display only and has no setter.
            get { return model.Priority.ToString(); }
        }

        public IRemoteAlarmRuleTargetViewModel SelectedTarget {
            get { return Get<IRemoteAlarmRuleTargetViewModel>("SelectedTarget"); }
            set { Set(value, "SelectedTarget"); }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public ObservableCollection<IRemoteAlarmRuleTargetViewModel> Targets {
            get { return targets.Value; }
        }

        public ICommand UpdateCommand { get; private set; }

        public ICommand UpdateTargetCommand { get; private set; }

        /// <summary>
        /// Saves the name first and then the selected target.
        /// </summary>
        public void UpdateDetailView()
        {
            UpdateCommand.Execute(null);
            UpdateTargetCommand.Execute(null);
        }

        private bool CanExecuteUpdateTarget(object obj)
        {
            // A target is saved only if one is selected and it reports itself as updatable.
            return SelectedTarget != null && SelectedTarget.ValidateUpdatable();
        }

        private void ExecuteChangeEventCommand(object obj)
        {
            // The parameter must be an AlarmEventViewModel, and any other argument is ignored. The
            // checks keep SelectedEvents free of duplicates.
            var changedAlarmEventViewModel = obj as AlarmEventViewModel;

            if (changedAlarmEventViewModel != null) {
                if (changedAlarmEventViewModel.IsChecked && !Model.SelectedEvents.Contains(changedAlarmEventViewModel.UniqueName))
                {
                    Model.SelectedEvents.Add(changedAlarmEventViewModel.UniqueName);
                }
                else if (!changedAlarmEventViewModel.IsChecked && Model.SelectedEvents.Contains(changedAlarmEventViewModel.UniqueName))
                {
                    Model.SelectedEvents.Remove(changedAlarmEventViewModel.UniqueName);
                }
                // The events list is saved after every toggle, even when the model list did not
                // change.
                remoteAlarmRuleService.UpdateEventsList(Model);
            }
        }

        private bool ShouldSave()
        {
            // For example, model "Rule A" with an edited name of "Rule B" gives true; a name
            // edited back to "Rule A" gives false.
            return Model.EntityName != name;
        }

        private void ExecuteUpdateCommand(object obj)
        {
            // With an unchanged name there is nothing to save and the service is not called.
            if (!ShouldSave()) { return; }

            // An invalid name is never copied into the model, but the rule is still passed to
            // UpdateRule.
            if (!ErrorsContainer.GetErrors(() => Name).Any())
            {
                Model.EntityName = name;
            }
            remoteAlarmRuleService.UpdateRule(Model);
        }

        private bool CanExecuteUpdateCommand(object obj)
        {
            // The command is enabled only for a changed name that has no validation errors.
            return Model.EntityName != name && !ErrorsContainer.GetErrors(() => Name).Any();
        }

        private void ExecuteUpdateTarget(object obj)
        {
            if (SelectedTarget != null)
            {
                SelectedTarget.UpdateModel();
            }
        }

        private void HandleTargetChanged(INotifyPropertyChanged args)
        {
            // Unchecking a target leaves SelectedTarget as it is; only a newly checked target
            // replaces it.
            var target = args as IRemoteAlarmRuleTargetViewModel;
            if (target != null && target.IsChecked)
            {
                SelectedTarget = target;
            }
        }

        private bool ValidateName(string newName)
        {
            IList<string> errorList = new List<string>();

            // Old errors are cleared first so that a fixed name shows no stale message.
            ErrorsContainer.ClearErrors(() => Name);

            if (string.IsNullOrEmpty(newName))
            {
                errorList.Add(Resources.Resources.RemoteAlarmValidationNameIsEmpty);
            }
            else if (!namePropertyValidator.Validate(remoteAlarmRuleService.GetRules(alarmSystemProjectPartService.GetSubDevice()), Model, m => m.EntityName, newName))
            {
                errorList.Add(Resources.Resources.RemoteAlarmValidationNameAlreadyExists);
            }

            if (errorList.Any())
            {
                ErrorsContainer.SetErrors(() => Name, errorList);
            }
            // Returns true when the name has errors.
            return ErrorsContainer.GetErrors(() => Name).Any();
        }

        private void SelectNameTextBox(object obj)
        {
            // Publishes this rule's model as the new selection, so the view can focus the name
            // box.
            this.eventAggregator.GetEvent<SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(Model));
        }

        private void UpdateName()
        {
            // An outside rename of the model replaces any unsaved edit, along with its errors.
            ErrorsContainer.ClearErrors(() => Name);
            name = Model.EntityName;
            RaisePropertyChanged(() => Name);
        }
    }
}

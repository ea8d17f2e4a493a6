using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    /// <summary>
    /// The rule that reports to the central monitoring station (CMS): its events, the account number the station
    /// knows the installation by, the primary target and the alternative target.
    /// </summary>
    public class RemoteAlarmCmsRuleViewModel : RemoteAlarmRuleViewModelBase<IRemoteAlarmCmsRuleModel>, IRemoteAlarmCmsRuleViewModel
    {
        private readonly Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>> targets;
        private readonly Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>> alternativeTargets;

        public RemoteAlarmCmsRuleViewModel(IRemoteAlarmCmsRuleModel model, IRemoteAlarmRuleService remoteAlarmRuleService, IRemoteAlarmRuleTargetViewModelFactory ruleTargetViewModelFactory, IPropertyObserverFactory propertyObserverFactory)
            : base(remoteAlarmRuleService, model)
        {
            Events = AlarmEventGroupFactory.CreateCmsRuleViewModels()
                .Cast<IAlarmEventGroupViewModel>()
                .OrderBy(aeg => (int)aeg.Section)
                .ThenBy(aeg => aeg.UiSortIndex);
            OnSelectedEventsChanged();
            AccountNumber = model.AccountNumber;
            UpdateCommand = new RelayCommand(ExecuteUpdateCommand, _ => AccountNumber != Model.AccountNumber);
            UpdateTargetCommand = new RelayCommand(obj => (obj as IRemoteAlarmRuleTargetViewModel)?.UpdateModel(), obj => (obj as IRemoteAlarmRuleTargetViewModel)?.ValidateUpdatable() == true);
            ChangeEventCommand = new RelayCommand(ExecuteChangeEventCommand);
            RenameCommand = new RelayCommand(_ => { }, _ => false);
            targets = new Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>>(() => CreateTargets(ruleTargetViewModelFactory, propertyObserverFactory, QualifiedName.AlarmSystemRule2TargetsAssociationCollection, target => SelectedTarget = target));
            alternativeTargets = new Lazy<ObservableCollection<IRemoteAlarmRuleTargetViewModel>>(() => CreateTargets(ruleTargetViewModelFactory, propertyObserverFactory, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection, target => SelectedAlternativeTarget = target));
            PropertyObserverFactory.CreateStatic(Model, () => Model.SelectedEvents, _ => OnSelectedEventsChanged(), false).Register(this);
        }

        public string GroupName => Selsatia.Sollemex.Resources.Resources.AlarmSystemCmsRulesGroupName;

        public ICommand RenameCommand { get; }

        public ICommand ChangeEventCommand { get; }

        public IEnumerable<IAlarmEventViewModel> Events { get; }

        public IIdObject Id => Model.Id;

        /// <summary>
        /// The CMS rule keeps its name.
        /// </summary>
        public string Name
        {
            get => Model.EntityName;
            set { }
        }

        public bool IsNameReadOnly => true;

        public string Priority => Model.Priority.ToString(CultureInfo.InvariantCulture);

        public string AccountNumber
        {
            get => Get<string>();
            set => Set(value);
        }

        public ObservableCollection<IRemoteAlarmRuleTargetViewModel> Targets => targets.Value;

        public IRemoteAlarmRuleTargetViewModel SelectedTarget
        {
            get => Get<IRemoteAlarmRuleTargetViewModel>();
            set => Set(value);
        }

        public ObservableCollection<IRemoteAlarmRuleTargetViewModel> AlternativeTargets => alternativeTargets.Value;

        public IRemoteAlarmRuleTargetViewModel SelectedAlternativeTarget
        {
            get => Get<IRemoteAlarmRuleTargetViewModel>();
            set => Set(value);
        }

        public ICommand UpdateCommand { get; }

        public ICommand UpdateTargetCommand { get; }

        public string HelpChapter => "main/AlarmSystem/RemotAlarm_Cms.htm";

        public void UpdateDetailView()
        {
            UpdateCommand.Execute(null);
            UpdateTargetCommand.Execute(SelectedTarget);
            UpdateTargetCommand.Execute(SelectedAlternativeTarget);
        }

        public T GetModel<T>() where T : class => Model as T;

        /// <summary>
        /// One view model per target of the rule; the one associated under the given name is selected, and checking
        /// another selects that one.
        /// </summary>
        private ObservableCollection<IRemoteAlarmRuleTargetViewModel> CreateTargets(IRemoteAlarmRuleTargetViewModelFactory factory, IPropertyObserverFactory propertyObserverFactory, Selsatia.Sollemex.Universal.Types.QualifiedName associationName, Action<IRemoteAlarmRuleTargetViewModel> select)
        {
            var viewModels = new ObservableCollection<IRemoteAlarmRuleTargetViewModel>();
            foreach (var ruleTarget in RemoteAlarmRuleService.GetRuleTargets(Model))
            {
                var viewModel = factory.CreateViewModel(ruleTarget, Model, new[] { associationName });
                viewModels.Add(viewModel);
                propertyObserverFactory.Create(viewModel, () => viewModel.IsChecked, changed =>
                    {
                        if (changed.IsChecked)
                        {
                            select(changed);
                        }
                    }).Register(this);
            }

            select(viewModels.FirstOrDefault(viewModel => viewModel.IsChecked));
            return viewModels;
        }

        private void ExecuteUpdateCommand(object obj)
        {
            if (AccountNumber != Model.AccountNumber)
            {
                Model.AccountNumber = AccountNumber;
                RemoteAlarmRuleService.UpdateRule(Model);
            }
        }

        private void ExecuteChangeEventCommand(object obj)
        {
            if (obj is IAlarmEventViewModel viewModel)
            {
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

        private void OnSelectedEventsChanged()
        {
            foreach (var alarmEvent in Events)
            {
                alarmEvent.IsChecked = Model.SelectedEvents.Contains(alarmEvent.Identifier);
            }
        }
    }
}

using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// The remote alarm rules of the alarm device, ordered by priority: the CMS rule and the custom rules, which can
    /// be added, deleted and moved up or down.
    /// </summary>
    public class RemoteAlarmListViewModel : ValidatableBindableBase, IRemoteAlarmListViewModel
    {
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;
        private readonly IViewModelCreator<IRemoteAlarmRuleModelBase, IRemoteAlarmRuleViewModelBase> ruleViewModelCreator;
        // Held as object: the view is a WPF type, and a field of that type would keep the view model from loading
        // where WPF is absent.
        private object rulesCollectionView;

        public RemoteAlarmListViewModel(IRemoteAlarmRuleService remoteAlarmRuleService, IAlarmSystemSettingsService alarmSystemSettingsService, IRemoteAlarmRuleViewModelFactory ruleViewModelFactory)
        {
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            ruleViewModelCreator = new RuleViewModelCreator(ruleViewModelFactory);
            IncreasePriorityCommand = new RelayCommand(_ => MovePriority(true), _ => CanMovePriority(true));
            DecreasePriorityCommand = new RelayCommand(_ => MovePriority(false), _ => CanMovePriority(false));
            LoadRules();
        }

        public IRemoteAlarmRuleViewModelBase SelectedRule
        {
            get => Get<IRemoteAlarmRuleViewModelBase>();
            set => Set(value);
        }

        public IViewModelCollection<IRemoteAlarmRuleViewModelBase> Rules { get; private set; }

        public RelayCommand IncreasePriorityCommand { get; set; }

        public RelayCommand DecreasePriorityCommand { get; set; }

        /// <summary>
        /// The rules sorted by priority, built on first use (it is a WPF view).
        /// </summary>
        public ListCollectionView RulesCollectionView
        {
            get
            {
                if (rulesCollectionView == null)
                {
                    var view = new ListCollectionView((IList)Rules);
                    view.SortDescriptions.Add(new SortDescription(nameof(IRemoteAlarmRuleViewModelBase.Priority), ListSortDirection.Ascending));
                    rulesCollectionView = view;
                }

                return (ListCollectionView)rulesCollectionView;
            }
        }

        public string HelpChapter => "main/AlarmSystem/RemotAlarm.htm";

        public bool CanAddRule() => alarmSystemSettingsService.GetSubDevice() != null;

        public void AddRule()
        {
            var rule = remoteAlarmRuleService.CreateCustomRule(alarmSystemSettingsService.GetSubDevice());
            LoadRules();
            SelectedRule = Rules[rule.Id];
        }

        /// <summary>
        /// Only custom rules can be deleted; the CMS rule stays.
        /// </summary>
        public bool CanDeleteSelectedRule() => SelectedRule?.GetModel<IRemoteAlarmRuleModelBase>()?.RemoteAlarmRuleType == RemoteAlarmRuleTypeEnum.Custom;

        public void DeleteSelectedRule()
        {
            if (CanDeleteSelectedRule())
            {
                remoteAlarmRuleService.DeleteRule(SelectedRule.GetModel<IRemoteAlarmRuleModelBase>(), RuleModels());
                LoadRules();
                SelectedRule = Rules.FirstOrDefault();
            }
        }

        public void SelectById(IIdObject itemToSelect)
        {
            SelectedRule = Rules[itemToSelect] ?? SelectedRule;
        }

        private bool CanMovePriority(bool increase)
        {
            var rule = SelectedRule?.GetModel<IRemoteAlarmRuleModelBase>();
            return rule?.RemoteAlarmRuleType == RemoteAlarmRuleTypeEnum.Custom;
        }

        private void MovePriority(bool increase)
        {
            var rule = SelectedRule.GetModel<IRemoteAlarmRuleModelBase>();
            if (increase)
            {
                remoteAlarmRuleService.IncreaseCustomRulePriority(rule, RuleModels());
            }
            else
            {
                remoteAlarmRuleService.DecreaseCustomRulePriority(rule, RuleModels());
            }

            (rulesCollectionView as ICollectionView)?.Refresh();
        }

        private Selsatia.Sollemex.Universal.Collections.IObservableCollection<IRemoteAlarmRuleModelBase> RuleModels() => remoteAlarmRuleService.GetRules(alarmSystemSettingsService.GetSubDevice());

        private void LoadRules()
        {
            var subDevice = alarmSystemSettingsService.GetSubDevice();
            var models = subDevice == null ? Enumerable.Empty<IRemoteAlarmRuleModelBase>() : remoteAlarmRuleService.GetRules(subDevice).AsEnumerable();
            Rules = new ViewModelCollection<IRemoteAlarmRuleModelBase, IRemoteAlarmRuleViewModelBase>(models, ruleViewModelCreator);
            rulesCollectionView = null;
            RaisePropertyChanged(nameof(Rules));
            RaisePropertyChanged(nameof(RulesCollectionView));
        }

        /// <summary>
        /// Builds each rule's view model through the factory, by the rule's type.
        /// </summary>
        private sealed class RuleViewModelCreator : IViewModelCreator<IRemoteAlarmRuleModelBase, IRemoteAlarmRuleViewModelBase>
        {
            private readonly IRemoteAlarmRuleViewModelFactory factory;

            public RuleViewModelCreator(IRemoteAlarmRuleViewModelFactory factory) => this.factory = factory;

            public IRemoteAlarmRuleViewModelBase Create(IRemoteAlarmRuleModelBase model) => factory.CreateViewModel(model);
        }
    }
}

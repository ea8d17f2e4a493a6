/*
 * Manages remote alarm rules for a sub-device. It creates CMS and custom rules, lists, updates and
 * deletes them, validates rule names, reorders custom rule priority, and links rules to targets.
 * Rules and targets are passed around as observable collections. The delete and priority calls
 * take the caller's rule collection alongside the rule.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts.Device;
    using Universal.Collections;
    using Universal.Types;
    using Models;

    public interface IRemoteAlarmRuleService
    {
        IObservableCollection<IRemoteAlarmRuleTargetModel> GetRuleTargets(IRemoteAlarmRuleModelBase rule);

        IObservableCollection<IRemoteAlarmRuleTargetModel> GetAssociatedTargets(IRemoteAlarmRuleModelBase rule, QualifiedName associationCollectionName);

        /// <summary>
        /// Because of params, one call can associate a target under several collection names, or
        /// under none.
        /// </summary>
        void SetAssociatedTarget(IRemoteAlarmRuleModelBase rule, IRemoteAlarmRuleTargetModel target, params QualifiedName[] associationCollectionNames);

        bool IsRuleNameValid(ISubDeviceModel subDevice, string name);

        /// <summary>
        /// Unlike IsRuleNameValid, this returns a sequence of strings rather than a single flag.
        /// </summary>
        System.Collections.Generic.IEnumerable<string> ValidateRuleName(ISubDeviceModel subDevice, string name);

        /// <summary>
        /// This returns nothing and needs a repository, whereas CreateCustomRule returns the new
        /// rule.
        /// </summary>
        void CreateCmsRule(IRepository repository, ISubDeviceModel subDevice);

        IRemoteAlarmRuleModelBase CreateCustomRule(ISubDeviceModel subDevice);

        IObservableCollection<IRemoteAlarmRuleModelBase> GetRules(ISubDeviceModel subDevice);

        void UpdateRule(IRemoteAlarmRuleModelBase rule);

        void DeleteRule(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection);

        void IncreaseCustomRulePriority(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection);

        void DecreaseCustomRulePriority(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection);

        void UpdateRuleTarget(IRemoteAlarmRuleTargetModel model);

        void UpdateEventsList(IRemoteAlarmRuleModelBase rule);
    }
}

/*
 * Service contract for managing a sub-device's remote alarm rules and their targets. Rules are
 * listed per sub-device with GetRules, created as CMS or custom rules, updated, moved up or down
 * by priority and deleted, while each rule's targets are read and associated by qualified
 * collection name.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleService
    {
        IObservableCollection<IRemoteAlarmRuleTargetModel> GetRuleTargets(IRemoteAlarmRuleModelBase rule);

        IObservableCollection<IRemoteAlarmRuleTargetModel> GetAssociatedTargets(IRemoteAlarmRuleModelBase rule, QualifiedName associationCollectionName);

        /// <summary>
        /// The params array lets one target be associated under several collection names in a
        /// single call.
        /// </summary>
        void SetAssociatedTarget(IRemoteAlarmRuleModelBase rule, IRemoteAlarmRuleTargetModel target, params QualifiedName[] associationCollectionNames);

        bool IsRuleNameValid(ISubDeviceModel subDevice, string name);

        IEnumerable<string> ValidateRuleName(ISubDeviceModel subDevice, string name);

        void CreateCmsRule(IRepository repository, ISubDeviceModel subDevice);

        /// <summary>
        /// Unlike CreateCmsRule, which works against a repository and returns nothing, this hands
        /// back the new rule.
        /// </summary>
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

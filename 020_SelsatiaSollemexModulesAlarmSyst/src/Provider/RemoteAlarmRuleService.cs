/*
 * Reads and changes a sub-device's remote alarm rules and their targets through repositories from
 * the factory. Most public methods open their own short-lived repository, and the changing ones
 * save with a change-log key plus localization elements; CreateCmsRule instead writes into a
 * caller-supplied repository and leaves saving to the caller. Rule order is kept in Priority: a
 * new custom rule gets the highest number plus one, a CMS rule takes 1 and pushes custom rules up
 * by one, deletion closes the gap, and increase/decrease swap a rule with its neighbour. Target
 * lists drop CmsGsm entries unless the parent device's package offers the GSM module feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class RemoteAlarmRuleService : IRemoteAlarmRuleService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IPropertyValidator namePropertyValidator;
        private readonly ICurrentProjectProvider projectProvider;
        /// <summary>
        /// Package lookups keyed by PackageId; DeviceSupportsGdsmModule asks this project
        /// collection first and falls back to the local one.
        /// </summary>
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IFeatureService featureService;

        public RemoteAlarmRuleService(IRepositoryFactory repositoryFactory, IPropertyValidator namePropertyValidator, ICurrentProjectProvider currentProjectProvider, IProjectDevicePackageCollection projectDevicePackageCollection, ILocalDevicePackageCollection localDevicePackageCollection, IFeatureService featureService)
        {
            this.projectProvider = currentProjectProvider;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.featureService = featureService;
            this.repositoryFactory = repositoryFactory;
            this.namePropertyValidator = namePropertyValidator;
        }

        #region IRemoteAlarmRuleService implementation

        /// <summary>
        /// Returns the rule's child target collection. When the parent device's package lacks the
        /// AlarmGsmModuleSupport feature, CmsGsm entries are filtered into a new detached collection, so
        /// changes to that result do not reach the repository collection.
        /// </summary>
        public IObservableCollection<IRemoteAlarmRuleTargetModel> GetRuleTargets(IRemoteAlarmRuleModelBase rule)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                IObservableCollection<IRemoteAlarmRuleTargetModel> targets = repository.GetChildCollection<IRemoteAlarmRuleTargetModel>(rule, QualifiedName.AlarmSystemRuleTargets);
                
                // When no package can be found for the parent device, the check returns false, so
                // CmsGsm targets are hidden then too.
                if (!this.DeviceSupportsGdsmModule(repository, rule))
                {
                    targets = new SelsatiaObservableCollection<IRemoteAlarmRuleTargetModel>(targets.Where(target => target.TargetType != RemoteAlarmTargetType.CmsGsm));
                }

                return targets;
            }
        }

        public IObservableCollection<IRemoteAlarmRuleTargetModel> GetAssociatedTargets(IRemoteAlarmRuleModelBase rule, QualifiedName associationCollectionName)
        {
            // With no open project the repository is not queried at all and a new empty collection
            // is returned.
            if (this.projectProvider.IsProjectOpen())
            {
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    return repository.GetAssociatedEntities<IRemoteAlarmRuleTargetModel>(rule, associationCollectionName);
                }
            }
            return new SelsatiaObservableCollection<IRemoteAlarmRuleTargetModel>();
        }

        public void SetAssociatedTarget(IRemoteAlarmRuleModelBase rule, IRemoteAlarmRuleTargetModel target, params QualifiedName[] associationCollectionNames)
        {
            // Only the first name is the collection being set; a second name, if given, is the
            // partner collection checked for a clash, and further names are ignored. Passing no
            // names throws IndexOutOfRangeException here.
            var associationCollectionName = associationCollectionNames[0];

            // Key for a single-slot change; it switches to the plural key below when the partner
            // slot is also moved.
            var changeLogEntryKey = "ChangeLogAlarmSystemRuleTargetChanged";
            // The first element names the changed slot: empty for custom rules, otherwise primary
            // when the collection is AlarmSystemRule2TargetsAssociationCollection and alternative
            // for any other; its flag is true only for CMS rules. The last element is the history
            // key of the new target's type.
            var localizationItems = new List<LocalizationElement>
            {
                new LocalizationElement(rule.RemoteAlarmRuleType == RemoteAlarmRuleTypeEnum.Custom ? string.Empty : (associationCollectionName.Equals(QualifiedName.AlarmSystemRule2TargetsAssociationCollection) ? "AlarmSystemRulePrimaryTarget" : "AlarmSystemRuleAlternativeTarget"), rule.RemoteAlarmRuleType == RemoteAlarmRuleTypeEnum.Cms),
                new LocalizationElement(rule.EntityName, false),
                new LocalizationElement(RemoteAlarmTargetTypeFactory.GetHistoryKey(target.TargetType), true)
            };

            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Clearing the collection before adding keeps at most one target per slot for this
                // rule.
                repository.DeleteAssociations(rule, associationCollectionName);
                repository.CreateAssociation(rule, target, associationCollectionName);

                if (associationCollectionNames.Length > 1)
                {
                    var secondTargetCollection = associationCollectionNames[1];

                    // The partner slot must hold exactly one target, otherwise Single throws; with
                    // no open project GetAssociatedTargets returns an empty list and this throws
                    // as well.
                    var currentTarget = this.GetAssociatedTargets(rule, secondTargetCollection).Single();
                    // If the new target equals the partner's current one, the partner is moved to
                    // the CmsNoAlternative target. The rule must have exactly one such target, or
                    // Single() throws.
                    if (target.Equals(currentTarget))
                    {
                        //when setting cms as primary target devices must have a different alternative target -> set auto call as alternative
                        var autoCallTarget = this.GetRuleTargets(rule).Single(at => at.TargetType == RemoteAlarmTargetType.CmsNoAlternative);
                        // Example: a CMS rule with IP as primary and GSM as alternative; setting
                        // GSM as primary matches the alternative, so the alternative becomes
                        // CmsNoAlternative and the log gets two extra elements.
                        changeLogEntryKey = "ChangeLogAlarmSystemRuleTargetsChanged";
                        localizationItems.Add(new LocalizationElement("AlarmSystemRuleAlternativeTarget", true));
                        localizationItems.Add(new LocalizationElement(RemoteAlarmTargetTypeFactory.GetHistoryKey(autoCallTarget.TargetType), true));
                        repository.DeleteAssociations(rule, secondTargetCollection);
                        repository.CreateAssociation(rule, autoCallTarget, secondTargetCollection);
                    }
                }

                // One save commits both slot changes together under the chosen key.
                repository.SaveChanges(changeLogEntryKey, localizationItems.ToArray());
            }
        }

        public bool IsRuleNameValid(ISubDeviceModel subDevice, string name)
        {
            // A name is valid exactly when ValidateRuleName yields no messages.
            return !this.ValidateRuleName(subDevice, name).Any();
        }

        public IEnumerable<string> ValidateRuleName(ISubDeviceModel subDevice, string name)
        {
            // A null name yields only this message; an empty string yields it and still runs the
            // uniqueness check below.
            if (string.IsNullOrEmpty(name))
            {
                yield return Resources.Resources.AlarmSystemRemoteRuleNameEmpty;
            }

            if (name != null)
            {
                // Both sides are lowercased, so a clash is found regardless of letter case; the
                // names come from all rules of the sub-device, custom and CMS alike.
                if (!this.namePropertyValidator.Validate(this.GetRules(subDevice).Select(m => m.EntityName.ToLower()), name.ToLower()))
                {
                    yield return string.Format(Resources.Resources.AlarmSystemRemoteRuleNameAlreadyExists, name);
                }
            }
        }

        public IRemoteAlarmRuleModelBase CreateCustomRule(ISubDeviceModel subDevice)
        {
            // The new rule's priority and unique name come from CreateRuleModel, which reads the
            // sibling rules through its own repository.
            IRemoteAlarmRuleModelBase ruleModel = this.CreateCustomRuleModel(subDevice);
            // Both targets get ids under the rule's target collection, so they become its
            // children.
            IRemoteAlarmRuleTargetVoiceModel voiceModel = new RemoteAlarmRuleTargetVoiceModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));
            IRemoteAlarmRuleTargetSmsModel smsModel = new RemoteAlarmRuleTargetSmsModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));

            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.Create(ruleModel);
                repository.Create(voiceModel);
                repository.Create(smsModel);

                // Only the voice target is made the primary target; the SMS target exists as a
                // child without an association.
                repository.CreateAssociation(ruleModel, voiceModel, QualifiedName.AlarmSystemRule2TargetsAssociationCollection);

                repository.SaveChanges("ChangeLogAlarmSystemRuleModel", new LocalizationElement(ruleModel.EntityName, false));

                // Returns the saved rule read back by id, not the local instance built above.
                return repository.GetById<RemoteAlarmCustomRuleModel>(ruleModel.Id);
            }
        }

        /// <summary>
        /// All changes go into the given repository and nothing is saved here; the caller must call
        /// SaveChanges for the rule, its targets and the shifted priorities to be stored.
        /// </summary>
        public void CreateCmsRule(IRepository repository, ISubDeviceModel subDevice)
        {
            // Built before priorities shift; a CMS rule always gets priority 1 from
            // CreateRuleModel.
            IRemoteAlarmRuleModelBase ruleModel = this.CreateCmsRuleModel(subDevice);
            // Moves every custom rule down by one so the CMS rule leads, e.g. custom priorities 1,
            // 2 become 2, 3.
            ChangeCustomRulePriorities(repository, subDevice, 1);
            IRemoteAlarmRuleTargetIpModel ipModel = new RemoteAlarmRuleTargetIpModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));
            IRemoteAlarmRuleTargetGsmModel gsmModel = new RemoteAlarmRuleTargetGsmModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));
            IRemoteAlarmRuleTargetNoAlternativeModel noAlternativeModel = new RemoteAlarmRuleTargetNoAlternativeModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));

            repository.Create(ruleModel);
            repository.Create(ipModel);
            repository.Create(gsmModel);
            repository.Create(noAlternativeModel);

            // The PSTN target is created only while this toggle is on and gets no association.
            if(FeatureToggle.Instance["ShowAs2SecondReleaseFeatures"])
            {
                IRemoteAlarmRuleTargetPstnModel pstnModel = new RemoteAlarmRuleTargetPstnModel(IdObject.CreateNewId(ruleModel, QualifiedName.AlarmSystemRuleTargets));
                repository.Create(pstnModel);
            }

            // IP starts as primary and NoAlternative as alternative; the GSM target is created
            // without an association, to be chosen later through SetAssociatedTarget.
            repository.CreateAssociation(ruleModel, ipModel, QualifiedName.AlarmSystemRule2TargetsAssociationCollection);
            repository.CreateAssociation(ruleModel, noAlternativeModel, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection);
        }

        public IObservableCollection<IRemoteAlarmRuleModelBase> GetRules(ISubDeviceModel subDevice)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Callers inside this class guard the result against null before using it.
                return repository.GetChildCollection<IRemoteAlarmRuleModelBase>(subDevice, QualifiedName.AlarmSystemRules);
            }
        }

        public void UpdateRule(IRemoteAlarmRuleModelBase rule)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(rule);
            }
        }

        /// <summary>
        /// rulesCollection is the caller's list of sibling rules; it is used only to renumber the
        /// rules left behind.
        /// </summary>
        public void DeleteRule(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.Delete(rule);

                foreach (IRemoteAlarmRuleModelBase remoteAlarmRuleModel in rulesCollection)
                {
                    // The deleted rule itself is skipped since its priority is not greater than
                    // its own; e.g. deleting priority 2 from 1, 2, 3, 4 turns 3 into 2 and 4 into
                    // 3.
                    if (remoteAlarmRuleModel.Priority > rule.Priority)
                    {
                        remoteAlarmRuleModel.Priority--;
                        repository.Update(remoteAlarmRuleModel);
                    }
                }

                repository.SaveChanges("ChangeLogAlarmSystemRuleModelRemoved", new LocalizationElement(rule.EntityName, false));
            }
        }

        public void UpdateRuleTarget(IRemoteAlarmRuleTargetModel model)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.UpdateAndSave(model);
            }
        }

        /// <summary>
        /// Unlike UpdateRule, which uses UpdateAndSave, this saves with the events-changed
        /// change-log key and the rule name.
        /// </summary>
        public void UpdateEventsList(IRemoteAlarmRuleModelBase rule)
        {
            using (var repo = repositoryFactory.CreateRepository())
            {
                repo.Update(rule);
                repo.SaveChanges("ChangeLogAlarmSystemRuleEventsChanged", new LocalizationElement(rule.EntityName, false));
            }
        }

        public void IncreaseCustomRulePriority(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Increasing means a lower number, so the neighbour at Priority - 1 is swapped in;
                // if no rule or more than one rule has that number, as for a rule already at 1,
                // Single throws InvalidOperationException.
                var adjacentRule = rulesCollection.Single(r => r.Priority == rule.Priority - 1);

                // Example: rule at 3 and neighbour at 2 end at 2 and 3, so the numbers stay
                // without gaps or duplicates.
                rule.Priority--;
                repository.Update(rule);

                adjacentRule.Priority++;
                repository.Update(adjacentRule);

                repository.SaveChanges("ChangeLogAlarmSystemRuleIncreasedPriority", new LocalizationElement(rule.EntityName, false));
            }
        }

        public void DecreaseCustomRulePriority(IRemoteAlarmRuleModelBase rule, IObservableCollection<IRemoteAlarmRuleModelBase> rulesCollection)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Mirror of IncreaseCustomRulePriority: the neighbour at Priority + 1 must exist
                // exactly once, so the last rule cannot be moved down.
                var adjacentRule = rulesCollection.Single(r => r.Priority == rule.Priority + 1);

                rule.Priority++;
                repository.Update(rule);

                adjacentRule.Priority--;
                repository.Update(adjacentRule);

                repository.SaveChanges("ChangeLogAlarmSystemRuleDecreasedPriority", new LocalizationElement(rule.EntityName, false));
            }
        }

        #endregion IRemoteAlarmRuleService implementation

        #region Private methods

        private IRemoteAlarmRuleModelBase CreateCustomRuleModel(ISubDeviceModel subDevice)
        {
            return CreateRuleModel(subDevice, Resources.Resources.AlarmSystemCustomRuleName, RemoteAlarmRuleTypeEnum.Custom);
        }

        private IRemoteAlarmRuleModelBase CreateCmsRuleModel(ISubDeviceModel subDevice)
        {
            return CreateRuleModel(subDevice, Resources.Resources.AlarmSystemCmsRuleName, RemoteAlarmRuleTypeEnum.Cms);
        }

        private IRemoteAlarmRuleModelBase CreateRuleModel(ISubDeviceModel subDevice, string entityName, RemoteAlarmRuleTypeEnum ruleType)
        {
            // The new id is placed under the sub-device's rules collection, making the rule its
            // child.
            IdObject newId = IdObject.CreateNewId(subDevice, QualifiedName.AlarmSystemRules);
            IObservableCollection<IRemoteAlarmRuleModelBase> rules = this.GetRules(subDevice);
            int priority = 1;
            var newName = entityName;
            // Only a custom rule added beside existing rules gets a shifted priority and an
            // adjusted name; a CMS rule or the first custom rule keeps priority 1 and the resource
            // name as given.
            if (ruleType == RemoteAlarmRuleTypeEnum.Custom && rules != null && rules.Any())
            {
                // Uses the highest existing priority, not the count; e.g. priorities 1, 2, 4 give
                // the new rule 5.
                priority += rules.OrderBy(u => u.Priority).Last().Priority;
                // The validator derives a name that differs from the entity names already in use,
                // starting from the resource default.
                newName = namePropertyValidator.CreateValidValue(new HashSet<string>(rules.Select(rm => rm.EntityName)), entityName);
            }
            // Both custom and CMS rules are built as RemoteAlarmCustomRuleModel; only
            // RemoteAlarmRuleType tells them apart.
            RemoteAlarmCustomRuleModel ruleModel = new RemoteAlarmCustomRuleModel(newId)
            {
                EntityName = newName,
                LogicalName = this.namePropertyValidator.CreateLogicalName(new HashSet<string>(rules?.Select(rm => rm.LogicalName) ?? new string[0]), LogicalNameDefaultMapping.GetLogicalName(EntityType.AlarmSystemRule, ruleType.ToString())),
                Priority = priority,
                RemoteAlarmRuleType = ruleType
            };

            return ruleModel;
        }

        /// <summary>
        /// Only custom rules are shifted, and each shifted rule is updated in the given repository
        /// without saving.
        /// </summary>
        private void ChangeCustomRulePriorities(IRepository repository, ISubDeviceModel subDevice, int changeBy)
        {
            IObservableCollection<IRemoteAlarmRuleModelBase> listOfRules = this.GetRules(subDevice);

            if (listOfRules != null)
            {
                foreach (IRemoteAlarmRuleModelBase rule in listOfRules.Where(r => r.RemoteAlarmRuleType == RemoteAlarmRuleTypeEnum.Custom))
                {
                    rule.Priority = rule.Priority + changeBy;
                    repository.Update(rule);
                }
            }
        }

        /// <summary>
        /// Finds the rule's parent physical device and asks the feature service about its package.
        /// </summary>
        private bool DeviceSupportsGdsmModule(IRepository repository, IRemoteAlarmRuleModelBase rule)
        {
            var device = repository.GetParent<IPhysicalDeviceModel>(rule);

            // The project package collection wins when both hold the same PackageId; the local
            // collection is consulted only when the project one returns null.
            var devicePackage = this.projectDevicePackageCollection[device?.PackageId] ?? this.localDevicePackageCollection[device?.PackageId];

            if (devicePackage == null)
            {
                return false;
            }
                
            // Result waits synchronously for the feature check to finish before returning.
            return this.featureService.IsFeatureAvailable(devicePackage, FeatureEnum.AlarmGsmModuleSupport).Result;
        }
        #endregion Private methods
    }
}

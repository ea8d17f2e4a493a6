/*
 * Collects the merge actions for one commissioning merge and creates them from entity keys. Each
 * action pairs a key and ActionType with a delegate that, when applied with a flag and a device
 * repository, may write merged XML into that repository; only actions built by
 * CreateConflictAction write anything. The list keeps the device and service projects and both
 * hash tables, so conflict actions can extract both sides' XML and evaluate it against the hashes
 * when they are created. Several actions may share a key, lookups return the first match, and
 * enumeration yields the actions sorted by type.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal class MergeActionList : IMergeActionList
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MergeActionList));
        private readonly IList<IMergeAction> actions = new List<IMergeAction>();
        private readonly IEntries deviceProject;
        private readonly IEntries serviceProject;
        private readonly IHashTable lastCommissioningHashTable;
        private readonly IHashTable currentObvobexProjectHashTable;
        private readonly ISystemDataEvaluationFactory createSystemDataEvaluation;
        private readonly ITransferService transferService;

        public MergeActionList(IEntries deviceProject, IEntries serviceProject, IHashTable lastCommissioningHashTable, IHashTable currentObvobexProjectHashTable, ISystemDataEvaluationFactory createSystemDataEvaluation, ITransferService transferService)
        {
            this.deviceProject = deviceProject;
            this.serviceProject = serviceProject;
            this.lastCommissioningHashTable = lastCommissioningHashTable;
            this.currentObvobexProjectHashTable = currentObvobexProjectHashTable;
            this.createSystemDataEvaluation = createSystemDataEvaluation;
            this.transferService = transferService;
        }

        /// <summary>
        /// Returns the first action with an equal key regardless of its type, or null when there is
        /// none.
        /// </summary>
        public IMergeAction this[IKey key] => actions.FirstOrDefault(action => action.Key.Equals(key));

        public bool AnyConflicts()
        {
            return actions.Any(change => change.IsConflict);
        }
        
        public void Add(IKey key, ActionType type)
        {
            // Uses the given type as is, unlike the Add*Action methods, which derive it from the
            // key; the apply delegate does nothing.
            InternalAdd(key, new MergeAction(key, type, (conflict, deviceRepository) => { }, false, false));
        }

        public void AddDeleteAction(IKey key)
        {
            InternalAdd(key, CreateDeleteAction(key));
        }

        public void AddAddAction(IKey key)
        {
            InternalAdd(key, CreateAddAction(key));
        }

        public void AddUpdateAction(IKey key)
        {
            InternalAdd(key, CreateUpdateAction(key));
        }

        public void AddConflictAction(IKey key)
        {
            InternalAdd(key, CreateConflictAction(key));
        }

        public bool RemoveKey(IKey key)
        {
            // Only the first action for the key is removed; further actions with the same key
            // stay.
            if (this[key] is IMergeAction action)
            {
                Log.Debug($"Hashing: Removing merge action with key: {key}");

                return actions.Remove(action);
            }

            return false;
        }

        public void RemoveRedundantDeleteAssociationEntries()
        {
            // Example: three DeleteAssoc actions sharing Key.Id 7 form one group; the first in
            // list order is kept and the other two are removed, while single-member groups are
            // untouched. The ToArray calls materialize the selection first, so the list is not
            // modified while it is being enumerated.
            actions.Where(action => ActionType.DeleteAssoc.Equals(action.ActionType))
                .ToArray()
                .GroupBy(action => action.Key.Id)
                .Where(group => group.Count() >= 2)
                .ToArray()
                .SelectMany(entries => entries.Skip(1))
                .ToArray()
                .ForEach(redundantDeleteAssocEntry => actions.Remove(redundantDeleteAssocEntry));
        }


        public void ReplaceUpdateByMergeAction(IKey key)
        {
            // Nothing happens when the current Obvobex hash table is null or lacks the key.
            if (EntityWasNotDeleted(key))
            {
                // The first action for the key is taken whatever its type, so an Update is removed
                // only if it comes first for this key; a conflict action is added either way.
                var action = this[key];
                if (ActionType.Update.Equals(action?.ActionType))
                {
                    Log.Debug($"Hashing: Removing update action for {key}");
                    if (!actions.Remove(action))
                    {
                        Log.Debug($"Hashing: Failed to remove update action {key}");
                    } 
                }

                Log.Debug($"Hashing: Added merge action for {key}");
                actions.Add(CreateConflictAction(key));
            }
        }

        public void ReplaceUpdateByUpdateAction(IKey key)
        {
            if (EntityWasNotDeleted(key))
            {
                // Unlike ReplaceUpdateByMergeAction, this searches for an Update action
                // specifically, so the net effect is to replace the first Update for the key, or
                // to add one if none exists.
                var action = actions.ToArray().FirstOrDefault(action => key.Equals(action?.Key) && ActionType.Update.Equals(action?.ActionType));
                if (action != null)
                {
                    Log.Debug($"Hashing: Removing update action for {key}");
                    if (!actions.Remove(action))
                    {
                        Log.Debug($"Hashing: Failed to remove update action {key}");
                    }
                }

                Log.Debug($"Hashing: Added merge action for {key}");
                actions.Add(CreateUpdateAction(key));
            }
        }

        public IEnumerator<IMergeAction> GetEnumerator()
        {
            // OrderBy is stable, so actions of equal type keep their insertion order; the order
            // follows the enum values of ActionType.
            return actions.OrderBy(action => action.ActionType).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void InternalAdd(IKey key, IMergeAction action)
        {
            // Appends without checking for existing actions for the key.
            actions.Add(action);
        }

        private IMergeAction CreateDeleteAction(IKey entityPath)
        {
            // Keys with FileType "assoc" become DeleteAssoc and all others DeleteEntity;
            // CreateAddAction uses the same rule to pick AddAssoc or AddEntity.
            return new MergeAction(entityPath,
                entityPath.FileType == "assoc"
                    ? ActionType.DeleteAssoc
                    : ActionType.DeleteEntity,
                (ignore, archive) => { }, false, false);
        }

        private bool EntityWasNotDeleted(IKey key)
        {
            var obvobexEntityExists = currentObvobexProjectHashTable?.ContainsKey(key) ?? false;
            return obvobexEntityExists;
        }

        private IMergeAction CreateAddAction(IKey entityPath)
        {
            return new MergeAction(entityPath,
                entityPath.FileType == "assoc"
                    ? ActionType.AddAssoc
                    : ActionType.AddEntity, (ignore, archive) => { }, false, false);
        }
    
        private IMergeAction CreateUpdateAction(IKey entityPath)
        {
            return new MergeAction(entityPath, ActionType.Update, (ignore, archive) => { }, false, false);
        }

        private IMergeAction CreateConflictAction(IKey entityPath)
        {
            // Each side's XML is null when its project is null or has no entry for the key; both
            // are captured now but merged only when the action is applied.
            var fromDevice = ExtractXmlOf(deviceProject);
            var fromService = ExtractXmlOf(serviceProject);

            var contentComparisonResult = createSystemDataEvaluation.Create(lastCommissioningHashTable, currentObvobexProjectHashTable)
                ?.CompareHashesWithoutSystemData(entityPath, fromDevice, fromService);

            // A silent merge writes to the repository whatever flag it is applied with, while a
            // user-data conflict writes only when applied with true; the two actions also differ
            // in their last constructor flag.
            if (contentComparisonResult.CanMergeSilent)
            {
                return new MergeAction(entityPath, ActionType.Update,
                    (ignore, archive) =>
                        OverrideEntryInZipFile(entityPath, archive,
                            transferService.ExecuteAndAdjustToCurrentTemplateWithContent(fromDevice, fromService)),
                    true, false);
            }
            else if (contentComparisonResult.UserDataConflict)
            {
                return new MergeAction(entityPath, ActionType.Update,
                    (overrideDevice, archive) =>
                        OverrideEntryInZipFile(overrideDevice, entityPath, archive,
                            transferService.ExecuteAndAdjustToCurrentTemplateWithContent(fromDevice, fromService)),
                    true, true);
            }

            // Reached only if the evaluation reports neither a silent merge nor a user-data
            // conflict.
            throw new InvalidOperationException($"Hashing: Unexpected content comparison result for {entityPath}");

            XElement ExtractXmlOf(IEntries zipFile)
            {
                if (zipFile == null) return null;
                return zipFile[entityPath]?.Document;
            }
        }

        private void OverrideEntryInZipFile(IKey entityPath, IDeviceRepository deviceRepository,
            XElement updatedXml)
        {
            deviceRepository.Update(entityPath, updatedXml);
        }

        private void OverrideEntryInZipFile(bool overrideDevice, IKey entityPath, IDeviceRepository zipFile,
            XElement mergedEntry)
        {
            if (overrideDevice)
            {
                OverrideEntryInZipFile(entityPath, zipFile, mergedEntry);
            }
        }

    }
}

/*
 * Runs the project patcher over the resolved project entries and folds the patcher's changes back
 * into the merge action list from the second comparison stage. Execute either returns at once when
 * there is nothing to compare, or patches, rewrites the merge actions and stores the patched
 * project. The result's conflict flag is computed only when AnyConflicts is called, so it reflects
 * the merge actions as they stand then, including the rewrites made here.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching
{
    internal class ProjectPatchingStep : IProjectPatchingStep
    {
        private class ProjectPatchingStepResult : IProjectPatchingStepResult
        {
            private readonly Func<bool> getAnyConflict;

            public ProjectPatchingStepResult(Func<bool> getAnyConflict)
            {
                this.getAnyConflict = getAnyConflict;
            }

            public IEntries DeviceProject
            {
                get;
                set;
            }

            public IEnumerable<Core.Contracts.Import.IEntry> PatchedProject
            {
                get;
                set;
            }

            public bool AnyConflicts() => getAnyConflict.Invoke();
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectPatchingStep));

        private readonly IProjectPatcher projectPatcher;
        private readonly Lazy<IEntries> project;

        public ProjectPatchingStep(IProjectPatcher projectPatcher, IRuntimeScope scope)
        {
            this.projectPatcher = projectPatcher;
            // The project is resolved from the scope only on the first access to Value, so the
            // early return in Execute never resolves it.
            project = new (scope.Resolve<IEntries>);
        }

        public IProjectPatchingStepResult Execute(IContentComparisonResult secondStageComparisonResult, IPhysicalDeviceModel device, bool nothingToCompare)
        {
            // The lambda yields false when the comparison result or its MergeActions is null,
            // because a null compared with true is false.
            var result = new ProjectPatchingStepResult(() => secondStageComparisonResult?.MergeActions?.AnyConflicts() == true);

            // On this path PatchedProject stays null and the merge actions are left as they are.
            if (nothingToCompare)
            {
                return result;
            }

            // A null device or Id passes a null project id to the patcher.
            var patchingResult = projectPatcher.PatchProjectZip(project.Value, device?.Id?.GetProjectId());

            // The list is changed in place, so the conflict lambda above reads the same rewritten
            // actions; the as-cast requires MergeActions to be an IMergeActionList.
            ModifyMergeActions(secondStageComparisonResult.MergeActions as IMergeActionList, patchingResult.Changes);

            result.PatchedProject = patchingResult.PatchedProject;

            return result;
        }

        private void ModifyMergeActions(IMergeActionList resultChangedEntities, IEnumerable<IChangedEntity> entityPatches)
        {
            // Patches are applied grouped by ascending ModificationType value, and OrderBy is
            // stable, so patches of the same kind keep their original order.
            foreach (var changedEntity in entityPatches.OrderBy(patch => patch.Modification).ToArray())
            {
                switch (changedEntity.Modification)
                {
                    // Delete patches remove matching actions, update and merge patches replace an
                    // existing update action with that kind, ignore and move patches add a marker
                    // or None action for the key, and any other modification is skipped.
                    case ModificationType.AddAssoc:
                        resultChangedEntities.Add(changedEntity.Key, ActionType.AddAssoc);
                        break;
                    case ModificationType.DeleteEntity:
                    case ModificationType.DeleteAssoc:
                        Remove(changedEntity);
                        break;
                    case ModificationType.UpdateEntity:
                        resultChangedEntities.ReplaceUpdateByUpdateAction(changedEntity.Key);
                        break;
                    case ModificationType.MergeEntity:
                        resultChangedEntities.ReplaceUpdateByMergeAction(changedEntity.Key);
                        break;
                    case ModificationType.IgnoreEntity:
                        resultChangedEntities.Add(changedEntity.Key, ActionType.UpdateMarkerNothing);
                        break;
                    case ModificationType.Move:
                        resultChangedEntities.Add(changedEntity.Key, ActionType.None);
                        break;
                    default:
                        break;
                }

                void Remove(IChangedEntity changedEntity)
                {
                    Log.Debug($"HASHING: Handling {changedEntity.Key?.FileType}");

                    // For assoc keys only actions whose own key is of file type assoc are removed;
                    // otherwise every action with an equal key is. ToArray copies the list first,
                    // so RemoveInternal can remove from it while the matches are enumerated.
                    if (changedEntity.Key?.FileType == "assoc")
                    {
                        resultChangedEntities
                            .ToArray()
                            .Where(mergeAction => mergeAction.Key.FileType == "assoc")
                            .Where(mergeAction => mergeAction.Key.Equals(changedEntity.Key))
                            .ForEach(RemoveInternal);
                    }
                    else
                    {
                        resultChangedEntities
                            .ToArray()
                            .Where(mergeAction => mergeAction.Key.Equals(changedEntity.Key))
                            .ForEach(RemoveInternal);
                    }
                }

                void RemoveInternal(IMergeAction action)
                {
                    // A false return from RemoveKey is only logged and does not stop the loop.
                    if (resultChangedEntities.RemoveKey(action.Key))
                    {
                        Log.Debug($"HASHING: Removed {action}");
                    }
                    else
                    {
                        Log.Debug($"HASHING: Remove skipped {action}");
                    }
                }
            }
        }
    }
}

/*
 * Builds the list of merge actions that bring device-side changes into the service project after
 * the first hash comparison stage. The public method unpacks the collector and first-stage results
 * and hands them to a private overload. That overload creates a MergeActionList bound to both
 * projects, both hash tables and the services it needs. Unless this is the first commissioning,
 * entity modifications are turned into actions first and association modifications second. The
 * list itself sorts its actions by type when enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal class ContentComparer : IContentComparer
    {
        private readonly ITransferService transferService;
        private readonly ISystemDataEvaluationFactory createSystemDataEvaluation;

        public ContentComparer(ITransferService transferService, ISystemDataEvaluationFactory systemDataEvaluationFactory)
        {
            this.transferService = transferService;
            createSystemDataEvaluation = systemDataEvaluationFactory;
        }

        public IContentComparisonResult CompareHashMismatches(IProjectZipCollectorResult projectZipCollectorResult,
            IHashTableCollectorResult hashCollectorResult,
            IFirstComparisonStageResult firstStageResult,
            IPhysicalDeviceModel physicalDeviceModel)
        {
            // Each null input becomes a null argument here rather than an exception;
            // FirstTimeCommissioning == true maps a missing or null flag to false, so comparison
            // proceeds unless the collector explicitly reports a first commissioning.
            return CompareHashMismatches(
                projectZipCollectorResult?.FromService,
                projectZipCollectorResult?.FromDevice,
                firstStageResult?.EntityModifications,
                firstStageResult?.AssociationModifications,
                hashCollectorResult?.GetLastCommissioningHash,
                hashCollectorResult?.GetCurrentObvobexProjectHash,
                hashCollectorResult?.FirstTimeCommissioning == true,
                physicalDeviceModel);
        }

        private IContentComparisonResult CompareHashMismatches(IEntries serviceProject, IEntries deviceProject,
            IDictionary<IKey, EntityModification> comparisonResult,
            IAssociationModifications assocModifications, IHashTable lastCommissioningHashTable,
            IHashTable currentObvobexProjectHashTable, bool nothingToCompare, IPhysicalDeviceModel physicalDevice)
        {
            // The list is created even when nothing is compared, so callers always get a list,
            // empty in that case, that still holds the projects and hash tables its Replace
            // methods need later.
            var mergeActions = new MergeActionList(deviceProject, serviceProject, lastCommissioningHashTable, currentObvobexProjectHashTable, createSystemDataEvaluation, transferService);
            if (!nothingToCompare)
            {
                CreateEntityActions(comparisonResult, mergeActions);
                CreateAssociationActions(assocModifications, mergeActions);
            }

            return new ContentComparisonResult()
            {
                MergeActions = mergeActions
            };
        }

        /// <summary>
        /// Only changes made on the device (gds) side create association actions, as for entities;
        /// all other modification values are skipped.
        /// </summary>
        private void CreateAssociationActions(IAssociationModifications assocModifications,
            MergeActionList mergeActions)
        {
            // Actions are keyed by the association key; its FileType decides in MergeActionList
            // whether an AddAssoc or DeleteAssoc action or an entity action is created.
            foreach (var assocModification in assocModifications)
            {
                switch (assocModification.Value)
                {
                    case AssociationModification.AddedByGds:
                        mergeActions.AddAddAction(assocModification.Key.AssociationKey);
                        break;

                    case AssociationModification.DeletedByGds:
                        mergeActions.AddDeleteAction(assocModification.Key.AssociationKey);
                        break;
                }
            }
        }

        private void CreateEntityActions(
            IDictionary<IKey, EntityModification> modifications,
            MergeActionList mergeActions)
        {
            // Entries whose key has FileType "bin" never produce an action, whatever their
            // modification.
            foreach (var modification in modifications.Where(modification =>
                modification.Key.FileType != "bin"))
            {
                switch (modification.Value)
                {
                    case EntityModification.DeletedByGds:
                        {
                            mergeActions.AddDeleteAction(modification.Key);
                            break;
                        }
                    case EntityModification.AddedByGds:
                        {
                            mergeActions.AddAddAction(modification.Key);
                            break;
                        }
                    case EntityModification.ChangedByGds:
                        {
                            mergeActions.AddUpdateAction(modification.Key);
                            break;
                        }
                    // A change on both sides is compared by content immediately: AddConflictAction
                    // evaluates the entry and may throw InvalidOperationException, and the action
                    // it creates depends on whether the content can be merged silently.
                    case EntityModification.ChangeConflict:
                        {
                            mergeActions.AddConflictAction(modification.Key);
                            break;
                        }
                    // When the device deleted an entry the Obvobex side changed, the deletion wins
                    // and a plain delete action is queued.
                    case EntityModification.GdsDeleteObvobexChangeConflict:
                        {
                            mergeActions.AddDeleteAction(modification.Key);
                            break;
                        }
                    // The remaining cases queue no action, so these entries are left out of the
                    // merge actions.
                    case EntityModification.ObvobexDeleteGdsChangeConflict:
                        {
                            break;
                        }
                    case EntityModification.GdsAndObvobexEquallyChanged:
                        {
                            break;
                        }
                    case EntityModification.NoGdsModification:
                        {
                            break;
                        }
                    case EntityModification.AddedByObvobex:
                        break;
                }
            }
        }
    }
}

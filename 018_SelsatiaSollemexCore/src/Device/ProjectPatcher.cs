/*
 * Patches an imported project archive in a fixed order. It reads the project model for its data
 * model version and runs major change handling with that version. It then adjusts entity XML to
 * the current templates. Finally it asks the data completer for merge results and turns each file
 * path they list into a keyed change record. The result holds those records together with the
 * archive's import entries as they stand after all the steps. Each optional service that is null
 * is skipped, and the later steps still run.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using System;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;

namespace Selsatia.Sollemex.Core.Device
{
    internal class ProjectPatcher : IProjectPatcher
    {
        private readonly IMajorChangeService majorChangeService;

        private readonly IComponentVersions componentVersions;

        private readonly IProjectDataCompleterService projectDataCompleterService;

        private readonly IEntryPatcher entryPatcher;

        private readonly IProjectModelFetcher projectModelFetcher;

        private readonly IKeyFactory keyFactory;

        private readonly IRuntimeScope runtimerScope;

        public ProjectPatcher(IMajorChangeService majorChangeService, IComponentVersions componentVersions,
            IProjectDataCompleterService projectDataCompleterService, IEntryPatcher entryPatcher,
            IProjectModelFetcher projectModelFetcher, IKeyFactory keyFactory, IRuntimeScope runtimerScope)
        {
            this.majorChangeService = majorChangeService;
            this.componentVersions = componentVersions;
            this.projectDataCompleterService = projectDataCompleterService;
            this.entryPatcher = entryPatcher;
            this.projectModelFetcher = projectModelFetcher;
            this.keyFactory = keyFactory;
            this.runtimerScope = runtimerScope;
        }
        public IProjectPatchingResult PatchProjectZip(IEntries zipFile, string projectId)
        {
            var model = new ProjectPatchingResult();
            // With no fetcher the model is null and the handler gets a null version. The fetcher
            // itself throws unless the archive holds exactly one project model.
            IProjectModel projectModel = projectModelFetcher?.Get(zipFile.Entries);
            // The handler works on the entry list resolved from the runtime scope, not on the
            // archive's Entries.
            RunMajorChangeHandling(runtimerScope.Resolve<IList<IEntry>>(), projectModel?.DataModelVersion, projectId);
            // Template adjustment runs after major change handling, so it sees whatever that
            // handling changed.
            this.entryPatcher?.AdjustToCurrentTemplate(zipFile);                   
            // With no completer service, null is passed on and the change list comes back empty.
            model.Changes = this.CreatePatches(this.projectDataCompleterService?.ExecuteOnMerge());
            // Taken as an array only after every patching step has run.
            model.PatchedProject = zipFile.ImportEntries.ToArray();
            return model;
        }

        /// <summary>
        /// Records are grouped by result, and within each result by category in a fixed order:
        /// added associations, ignored entities, updated, merged and deleted entities, then deleted
        /// associations. For example, a result listing "a" to add as an association and "b" to
        /// delete gives AddAssoc for a followed by DeleteEntity for b. A path listed in two
        /// categories yields two records.
        /// </summary>
        private IList<IChangedEntity> CreatePatches(IEnumerable<IPatchResult> completionResults)
        {
            IList<IChangedEntity> changedEntities = new List<IChangedEntity>();
            // A null sequence of results is treated as empty.
            foreach (IPatchResult item in completionResults ?? Array.Empty<IPatchResult>())
            {
                item.AssocsToAdd.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {
                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.AddAssoc
                    });
                });
                item.MergeActionsToIgnore.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {
                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.IgnoreEntity
                    });
                });
                item.EntitiesToUpdate.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {
                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.UpdateEntity
                    });
                });
                item.EntitiesToMerge.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {
                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.MergeEntity
                    });
                });
                item.EntitiesToDelete.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {
                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.DeleteEntity
                    });
                });
                item.AssociationsToDelete.ForEach(delegate (string filePath)
                {
                    changedEntities.Add(new ChangedEntity()
                    {

                        Key = keyFactory.Create(filePath),
                        Modification = ModificationType.DeleteAssoc
                    });
                });
            }
            return changedEntities;
        }

        /// <summary>
        /// The component versions are passed along with the version from the project model.
        /// </summary>
        private void RunMajorChangeHandling(IList<IEntry> deviceEntries,
            Version projectModelDataModelVersion, string projectId)
        {
            this.majorChangeService?.RunHandler(deviceEntries, projectId, projectModelDataModelVersion,
                this.componentVersions);
        }
    }
}

/*
 * On merge, refreshes system data on entities that were part of the last commissioning and still
 * exist in the repository. Entities come from the merge entity retriever's not-new set, and each
 * one is checked against the cached service objects. The entities that remain are handed one by
 * one to a system data patcher. The repository and the retriever are resolved from the runtime
 * scope on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.ObvobexSystemData
{
    internal class ObvobexSystemDataCompleter : IProjectDataCompleter
    {
        private readonly Func<IObvobexSystemDataPatcher> createSystemDataPatcher;
        private readonly Lazy<IRepository> repository;
        private readonly Lazy<IMergeEntityRetriever> entityRetriever;

        public ObvobexSystemDataCompleter(Func<IObvobexSystemDataPatcher> createSystemDataPatcher,
                                      IRuntimeScope runTimeScope)
        {
            this.createSystemDataPatcher = createSystemDataPatcher;
            // Lazy resolution defers both scope lookups until the first merge needs them.
            repository = new Lazy<IRepository>(() => runTimeScope?.Resolve<IRepository>());
            entityRetriever = new Lazy<IMergeEntityRetriever>(() => runTimeScope?.Resolve<IMergeEntityRetriever>());
        }

        public void ExecuteOnImport(IEnumerable<IEntry> deviceEntries)
        {

        }

        public IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries)
        {
            // createSystemDataPatcher.Invoke() is evaluated once, when the Patch method group is
            // formed, so one patcher instance serves every entity in this merge.
            entityRetriever.Value
                           .GetNotNewEntities()
                           .Where(existingEntity => !EntityDeleted(existingEntity))
                           .ForEach(createSystemDataPatcher.Invoke().Patch);
            // A fresh PatchResult is created here, regardless of which entities were patched.
            return new PatchResultBag.PatchResult();
        }

        /// <summary>
        /// An entity whose id has no cached service object is taken as deleted and skipped, so
        /// patching only touches objects the repository still holds.
        /// </summary>
        private bool EntityDeleted(IXmlEntry deviceEntity)
        {
            return repository
                  ?.Value
                   .GetCachedModelById<IServiceObject>(deviceEntity.GetEntityId())
                   == null;
        }
    }
}

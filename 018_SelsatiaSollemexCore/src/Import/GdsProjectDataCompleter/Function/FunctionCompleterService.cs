/*
 * Completes function entries during import and during merge. On import, each entry in the
 * function-sensor-channel collection that lacks a ChannelTypeId gets its ChannelTypeUrn copied
 * into that field. On merge, a scoped device hashing patch result bag is opened, and the new
 * functions are taken from the merge entity retriever. Each new function gets the same id
 * completion, then every keyed collision handler runs on it. The patch result those handlers
 * filled is returned from within the scope.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class FunctionCompleterService : IProjectDataCompleter
    {
        private readonly IIndex<int, ICollisionHandler> collisionHandlers;
        private readonly IPatchResultBag patchResultBag;
        private readonly IRuntimeScope scope;

        public FunctionCompleterService(IIndex<int, ICollisionHandler> collisionHandlers,
                                        IPatchResultBag patchResultBag,
                                        IRuntimeScope scope)
        {
            this.collisionHandlers = collisionHandlers;
            this.patchResultBag = patchResultBag;
            this.scope = scope;
        }
        public void ExecuteOnImport(IEnumerable<IEntry> deviceEntries)
        {
            // The function entries are copied into an array before their elements are modified.
            IXmlEntry[] functionEntries = deviceEntries
                                         .Where(entry => entry.CollectionMatches(QualifiedName.CFUNCTIONSENSORCHANNEL))
                                         .OfType<IXmlEntry>()
                                         .ToArray();
            foreach (IXmlEntry newFunctionEntry in functionEntries)
            {
                CheckAndUpdateFunctionId(newFunctionEntry);
            }
        }

        public IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries)
        {
            using (patchResultBag.CreateScoped(PatchResultBagName.DeviceHashingMergeRules))
            {
                var mergeEntityRetriever = scope.Resolve<IMergeEntityRetriever>();
                // Without a merge entity retriever, the bag is returned with no handler having
                // run.
                if (mergeEntityRetriever != null)
                {
                    IXmlEntry[] newFunctions = mergeEntityRetriever.GetNewFunctions().ToArray();

                    foreach (IXmlEntry newFunctionEntry in newFunctions)
                    {
                        CheckAndUpdateFunctionId(newFunctionEntry);
                        // Handler keys must run consecutively from 1. With keys 1, 2 and 4, the
                        // loop stops at 3 and handler 4 never runs. The index restarts at 1 for
                        // each new function.
                        var index = 1;
                        while (collisionHandlers.TryGetValue(index, out ICollisionHandler handler))
                        {
                            handler.CheckAndResolve(newFunctionEntry, deviceEntries);
                            index++;
                        }
                    }
                }

                return patchResultBag.GetBag(PatchResultBagName.DeviceHashingMergeRules);
            }
        }

        private void CheckAndUpdateFunctionId(IXmlEntry newFunctionEntry)
        {
            string functionId = newFunctionEntry.GetElementValue<string>("ChannelTypeId");
            // A whitespace-only id counts as missing. For example, ChannelTypeId " " with
            // ChannelTypeUrn "urn:t" becomes "urn:t".
            if (string.IsNullOrWhiteSpace(functionId))
            {
                string functionTypeUrn = newFunctionEntry.GetElementValue<string>("ChannelTypeUrn");
                newFunctionEntry.SetElementValue("ChannelTypeId", functionTypeUrn);
            }
        }
    }
}

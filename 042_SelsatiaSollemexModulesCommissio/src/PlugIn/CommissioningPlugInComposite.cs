/*
 * Combines several commissioning plug-ins into one. Each of them receives the same devices
 * concurrently, and their per-device results are merged. GenerateDataAsync starts every plug-in's
 * call before awaiting them all. Reduce then gathers each device's URL entries from all results
 * into one list. ConvertToResult wraps each list in a single GenerationResult. A failure in any
 * plug-in makes Task.WhenAll throw, so no merged result is returned.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Extensions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.Commissioning.PlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class CommissioningPlugInComposite : ICommissioningPlugIn
    {
        private readonly IEnumerable<ICommissioningPlugIn> plugIns;

        public CommissioningPlugInComposite(IEnumerable<ICommissioningPlugIn> plugIns)
        {
            this.plugIns = plugIns;
        }

        public async Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(IEnumerable<IDeviceModel> devices)
        {
            // ToArray starts all plug-in calls before any await. Each plug-in gets its own list,
            // built by enumerating devices once per plug-in.
            var tasks = plugIns.Select(plugIn => plugIn.GenerateDataAsync(devices.ToList())).ToArray();
            IDictionary<IDeviceModel, GenerationResult>[] results = await Task.WhenAll(tasks).ConfigureAwait(false);

            return Reduce(results);
        }

        private static IDictionary<IDeviceModel, GenerationResult> ConvertToResult(Dictionary<IDeviceModel, List<Tuple<System.Uri, bool>>> reducedMap)
        {
            var result = new Dictionary<IDeviceModel, GenerationResult>();

            reducedMap.Foreach(kvp =>
            {
                result.Add(kvp.Key, new GenerationResult(kvp.Value));
            });

            return result;
        }

        /// <summary>
        /// Entries keep plug-in order and duplicates are not removed: if plug-in A gives device D
        /// [u1] and plug-in B gives D [u2, u3], D maps to [u1, u2, u3]. Devices missing from every
        /// result are absent from the output.
        /// </summary>
        private IDictionary<IDeviceModel, GenerationResult> Reduce(IEnumerable<IDictionary<IDeviceModel, GenerationResult>> plugInMap)
        {
            var reducedMap = new Dictionary<IDeviceModel, List<Tuple<System.Uri, bool>>>();

            plugInMap.Foreach(plugInResult =>
            {
                plugInResult.Foreach(kvp =>
                {
                    if (!reducedMap.ContainsKey(kvp.Key))
                    {
                        var newList = new List<Tuple<System.Uri, bool>>();
                        newList.AddRange(kvp.Value.Urls);
                        reducedMap.Add(kvp.Key, newList);
                    }
                    else
                    {
                        reducedMap[kvp.Key].AddRange(kvp.Value.Urls);
                    }
                });
            });

            return ConvertToResult(reducedMap);
        }
    }
}

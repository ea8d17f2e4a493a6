/*
 * Keeps one progress provider per device id, creating it on first request through the injected
 * delegate and returning the same instance afterwards.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class CommissioningProgressProviderFactory : ICommissioningProgressProviderFactory
    {
        readonly Func<ICommissioningProgressProvider> _createCommissioningProgressGroups;
        readonly IDictionary<string, ICommissioningProgressProvider> list = new Dictionary<string, ICommissioningProgressProvider>();
        public CommissioningProgressProviderFactory(Func<ICommissioningProgressProvider> createCommissioningProgressGroups)
        {
            _createCommissioningProgressGroups = createCommissioningProgressGroups;
        }
        public ICommissioningProgressProvider GetOrCreate(string deviceId)
        {
            // A null or empty id returns null and caches nothing; if the delegate is null, null is
            // cached under the id and returned from then on.
            if (!string.IsNullOrEmpty(deviceId))
            {
                if (!list.ContainsKey(deviceId))
                {
                    list.Add(deviceId, _createCommissioningProgressGroups?.Invoke());
                }

                return list[deviceId];
            }
            return null;
        }
    }
}

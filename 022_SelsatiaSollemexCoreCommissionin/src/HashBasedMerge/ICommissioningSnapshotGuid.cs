/*
 * Disposable holder that registers device entries, reports whether a guid is available, and pops
 * that guid as a string.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface ICommissioningSnapshotGuid : IDisposable
    {
        bool GuidAvailable { get; }

        void Register(IEntries fromDevice);

        string Pop();
    }
}

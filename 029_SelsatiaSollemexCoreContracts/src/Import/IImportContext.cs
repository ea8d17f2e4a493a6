/*
 * Tracks whether an import merges into the current project and which device is being merged;
 * Create opens an IDisposable scope for a given device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System;

namespace Selsatia.Sollemex.Core.Contracts.Import
{
    public interface IImportContext
    {
        bool IsMergingIntoCurrentProject { get; }

        IPhysicalDeviceModel CurrentMergeDevice { get; }

        IDisposable Create(IPhysicalDeviceModel device);
    }
}

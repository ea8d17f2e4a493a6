/*
 * Tracks whether a device is being merged into the open project. Create sets the flag and the
 * device, and disposing the returned object clears both, so callers wrap merge work in a using
 * block to bound the merge state.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex {
    public class ImportContext : IImportContext
    {
        public bool IsMergingIntoCurrentProject { get; private set; }
        public IPhysicalDeviceModel CurrentMergeDevice { get; private set; }

        public IDisposable Create(IPhysicalDeviceModel device)
        {
            return new CurrentContext(this, device);
        }

        internal class CurrentContext : IICurrentContext, IDisposable
        {
            private readonly ImportContext importContext;

            public CurrentContext(ImportContext importContext, IPhysicalDeviceModel device)
            {
                this.importContext = importContext;
                this.importContext.IsMergingIntoCurrentProject = true;
                this.importContext.CurrentMergeDevice = device;
            }

            /// <summary>
            /// Disposal clears the flag and the device outright rather than restoring any values
            /// set before this context was created.
            /// </summary>
            public void Dispose()
            {
                importContext.IsMergingIntoCurrentProject = false;
                importContext.CurrentMergeDevice = null;
            }
        }
    }
}

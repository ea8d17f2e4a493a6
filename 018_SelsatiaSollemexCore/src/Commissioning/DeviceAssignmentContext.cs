/*
 * Tracks with one flag whether a device assignment is running: Create sets it, Dispose clears it,
 * and IsInAssignment reads it. Repeated Create calls are not counted.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning
{
    internal class DeviceAssignmentContext : IDeviceAssignmentContext
    {
        private bool isInCommissioning;

        public void Create()
        {
            isInCommissioning = true;
        }

        public void Dispose()
        {
            isInCommissioning = false;
        }

        public bool IsInAssignment()
        {
            return isInCommissioning;
        }
    }
}

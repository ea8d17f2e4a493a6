/*
 * Carries, for one device, how many configurations finished and how many components were involved
 * after state changes were applied.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Events
{
    internal class AppliedAllComponentStateChangesFromGdsResponseArgs
    {
        private IPhysicalDeviceModel device;

        public AppliedAllComponentStateChangesFromGdsResponseArgs(int amountOfFinishedConfigurations,
            int amountOfInvolvedComponents, IPhysicalDeviceModel pdm
        )
        {
            this.device = pdm;
            this.FinishedConfigurationCount = amountOfFinishedConfigurations;
            this.TotalAmountOfInvolvedComponents = amountOfInvolvedComponents;
        }

        public string DeviceId
        {
            // Read from the device on every access, so a null device fails here rather than at
            // construction.
            get { return this.device.DeviceId; }
        }

        public int TotalAmountOfInvolvedComponents { get; }
        public int FinishedConfigurationCount { get; }
    }
}

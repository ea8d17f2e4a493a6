/*
 * Carries a device's commissioning state and its current component states for subscribers of the
 * sub-state event.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.Events
{
    internal class ComponentsSubStateChangedEventArgs
    {
        private readonly IPhysicalDeviceModel device;
        private readonly IEnumerable<string> currentStates;
        private readonly string commissioningState;

        public ComponentsSubStateChangedEventArgs(IPhysicalDeviceModel pdm, IEnumerable<string> currentStates, string commissioningState)
        {
            this.device = pdm;
            // The sequence is kept as passed, so a deferred sequence is enumerated only when a
            // subscriber reads it.
            this.currentStates = currentStates;
            this.commissioningState = commissioningState;
        }

        public string DeviceId
        {
            // Taken from the device at each access, so a null device fails here and not when the
            // arguments are built.
            get { return this.device.DeviceId; }
        }

        public string CommissioningState
        {
            get { return this.commissioningState; }
        }

        public IEnumerable<string> CurrentStates
        {
            get { return this.currentStates; }
        }
    }
}

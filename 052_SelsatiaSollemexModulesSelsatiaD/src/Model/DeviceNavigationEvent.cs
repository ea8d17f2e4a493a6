/*
 * A Prism event for navigating to a device view model. Its argument carries the target and an
 * optional parent element, both fixed at construction.
 */
namespace  Selsatia.Sollemex.Modules.SelsatiaDevice.Model
{
    using System;
    using Selsatia.Sollemex.Core.Interfaces;
    using global::Sollemex.LegacyModule.Contracts.Building;
    using Microsoft.Practices.Prism.Events;

    public class DeviceNavigationEvent : CompositePresentationEvent<DeviceNavigationEventArg>
    {
    }

    public class DeviceNavigationEventArg : EventArgs
    {
        public DeviceNavigationEventArg(IDeviceViewModel navigationTarget, ITypedElement parent = null)
        {
            this.NavigationTarget = navigationTarget;
            this.Parent = parent;
        }

        public IDeviceViewModel NavigationTarget { get; private set; }

        /// <summary>
        /// Null when the publisher passes no parent.
        /// </summary>
        public ITypedElement Parent { get; private set; }
    }
}

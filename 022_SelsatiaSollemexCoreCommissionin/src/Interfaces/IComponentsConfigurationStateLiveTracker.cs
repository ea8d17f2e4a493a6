/*
 * Tracks the configuration state of components for one physical device. The factory binds a
 * tracker to an observable component collection, optionally together with a DualTec notification
 * handler. The tracker's Start hands back an IDisposable.
 */
using System;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Services;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IComponentsConfigurationStateLiveTracker
    {
        IDisposable Start();
        /// <summary>
        /// The interface does not inherit IDisposable, so a using statement on a tracker variable
        /// of this type does not compile. Call Dispose explicitly.
        /// </summary>
        void Dispose();
    }

    internal interface IComponentsConfigurationStateLiveTrackerFactory
    {
        IComponentsConfigurationStateLiveTracker Create(
            IObservableCollection<IConfigurableCommissioningComponent> modelConfigurableCommissioningComponents,
            IPhysicalDeviceModel physicalDeviceModel);

        IComponentsConfigurationStateLiveTracker Create(
            IObservableCollection<IConfigurableCommissioningComponent> modelConfigurableCommissioningComponents,
            IPhysicalDeviceModel physicalDeviceModel,
            IDualTecCommissioningNotificationHandler dualTecCommissioningNotificationHandler);
    }

}

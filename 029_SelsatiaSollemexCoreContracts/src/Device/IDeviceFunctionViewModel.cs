/*
 * Catalog view model for a device function channel, forming a nested tree: it wraps the package
 * model, links to a physical device, and exposes its own child catalog items and tree level. The
 * alias fixes which IIdObject is meant, whatever else the imported namespaces declare.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceFunctionViewModel : ICatalogItemViewModel, IDisposable
    {
        IPackageFunctionChannelModel Model { get; }

        IIdObject PhysicalDeviceId { get; }

        string FullName { get; }

        string SmartIndex { get; }

        int TreeLevel { get; }

        IObservableCollection<ICatalogItemViewModel> Children { get; }
    }
}

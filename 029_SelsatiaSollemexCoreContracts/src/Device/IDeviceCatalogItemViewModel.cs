/*
 * Catalog view model for a device package, exposing the package model, observable collections of
 * component and function view models for a tree, and read-only description strings. Firmware
 * version appears both as a System.Version and as short and suffixed strings. IsExpanded and
 * PhysicalDeviceId are the only settable members, and holders must dispose it.
 */
using System;
using System.Collections.ObjectModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceCatalogItemViewModel : ICatalogItemViewModel, IDisposable
    {
        IPackageDeviceModel Model { get; }

        ObservableCollection<IDeviceComponentViewModel> Components { get; }

        ObservableCollection<IDeviceFunctionViewModel> Functions { get; }

        string DeviceInformation { get; }

        string DescriptionType { get; }

        string DescriptionFirmwareVersion { get; }

        string DescriptionHardwareVersion { get; }

        string FirmwareSuffix { get; }

        string ShortVersionAndSuffix { get; }

        string FirmwareVersionShort { get; }

        Version FirmwareVersion { get; }

        bool IsExpanded { get; set; }

        string ReleaseNotes { get; }

        IIdObject PhysicalDeviceId { get; set; }

        string NonLocalizedProductFullName { get; }
    }
}

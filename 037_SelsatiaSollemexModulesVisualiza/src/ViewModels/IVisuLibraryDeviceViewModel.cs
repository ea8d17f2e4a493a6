using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    public interface IVisuLibraryDeviceViewModel : ICatalogItemViewModel, IViewModel, INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Catalog-View to show existing device within the tree.
        /// </summary>
        IDeviceCatalogItemViewModel DeviceCatalogViewModel { get; }

        /// <summary>
        /// Physical datamodel of the catalog-based-device.
        /// </summary>
        IPhysicalDeviceModel DeviceModel { get; set; }

        /// <summary>
        /// Define if this node is active or not.
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// information about the device
        /// </summary>
        string DeviceInformation { get; }

        /// <summary>
        /// ProductDefinitionName from CatalogItem
        /// </summary>
        string DescriptionProductName { get; }

        /// <summary>
        /// Hardwaretype from Twisted-Pair to ethernet from Catalog-Item
        /// </summary>
        string DescriptionType { get; }
        /// <summary>
        /// Device description values from the catalog item, as text.
        /// </summary>
        string DescriptionFirmwareVersion { get; }
        string DescriptionHardwareVersion { get; }

        /// <summary>
        /// Firmware Version with 3 part size and without build-revision
        /// </summary>
        string FirmwareVersionShort { get; }

        /// <summary>
        /// Version informatoion object
        /// </summary>
        System.Version FirmwareVersion { get; }
        /// <summary>
        /// Licensing button state for this device's features.
        /// </summary>
        IFeatureLicensingButtonViewModel FeatureLicensingInfo { get; }
    }
}

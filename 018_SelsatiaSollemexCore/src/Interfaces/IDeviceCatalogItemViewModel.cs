using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    ///     Provides the ViewModel for <see cref="IDeviceCatalogItemModel"/>.
    /// </summary>
    public interface IDeviceCatalogItemViewModel : IDragDropInfo, IDragSource
    {
        #region Public Properties

        /// <summary>
        ///     Gets the underlying model.
        ///     Contains the information which device has to be created.
        /// </summary>
        IDeviceCatalogItemModel Model { get; }

        /// <summary>
        /// Lets the catalog filter hide this item without removing it from the collection.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Combined text about the catalog device, shown apart from the single Description fields
        /// below.
        /// </summary>
        string DeviceInformation { get; }

        string DescriptionProductName { get; }

        string DescriptionType { get; }

        string DescriptionFirmwareVersion { get; }

        string DescriptionHardwareVersion { get; }

        /// <summary>
        /// Shortened form of the firmware version for compact display, next to the full
        /// DescriptionFirmwareVersion.
        /// </summary>
        string FirmwareVersionShort { get; }

        #endregion
    }
}
